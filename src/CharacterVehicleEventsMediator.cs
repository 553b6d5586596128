/*
 * Gives each key a pair of callbacks fired when the bound character enters or leaves a vehicle.
 * InnerBind subscribes to VehicleControl's InVehicle and OutVehicle events, and each event walks
 * every node, calling the matching callback only where the node's State equals UNLOCK.
 * SetInVehicle and SetOutVehicle create the node with state -1 if needed and write through
 * m_Cache, the Node-typed cache the base class reads and writes as m_CacheLast.
 */
using UnityEngine;

public class CharacterVehicleEventsMediator : CharacterEventsMediator
{
	protected class Node : InnerNode
	{
		public System.Action<VehicleInfo> InAction;
		public System.Action<VehicleInfo> OutAction;
	}

	private Node m_Cache;

	public CharacterVehicleEventsMediator(CharacterInfo chara, int cap)
		: base(chara, cap)
	{
	}

	public CharacterVehicleEventsMediator(int cap)
		: base(cap)
	{
	}

	public void SetInVehicle(object key, System.Action<VehicleInfo> act)
	{
		if (!CheckCache(key))
		{
			m_CacheLast = AddGet(key);
		}
		// The lines above leave m_Cache pointing at the node for key, so the callback is stored on
		// that node.
		m_Cache.InAction = act;
	}

	public void SetOutVehicle(object key, System.Action<VehicleInfo> act)
	{
		if (!CheckCache(key))
		{
			m_CacheLast = AddGet(key);
		}
		m_Cache.OutAction = act;
	}

	/// <summary>
	/// Nodes are always created as Node, so the casts in the event handlers get a Node for every
	/// list entry.
	/// </summary>
	protected override InnerNode CreateNode => new Node();

	protected override InnerNode m_CacheLast
	{
		get
		{
			return m_Cache;
		}
		set
		{
			m_Cache = value as Node;
		}
	}

	private void OnInVehicle(VehicleInfo veh)
	{
		for (int num = m_List.Count - 1; num >= 0; num--)
		{
			Node node = m_List[num] as Node;
			if (node.State == UNLOCK && node.InAction != null)
			{
				node.InAction(veh);
			}
		}
	}

	private void OnOutVehicle(VehicleInfo veh)
	{
		for (int num = m_List.Count - 1; num >= 0; num--)
		{
			Node node = m_List[num] as Node;
			if (node.State == UNLOCK && node.OutAction != null)
			{
				node.OutAction(veh);
			}
		}
	}

	protected override void InnerBind()
	{
		if (!(m_Character == null))
		{
			m_Character.VehicleControl.InVehicle += OnInVehicle;
			m_Character.VehicleControl.OutVehicle += OnOutVehicle;
		}
	}

	protected override void InnerUnBind()
	{
		if (!(m_Character == null))
		{
			m_Character.VehicleControl.InVehicle -= OnInVehicle;
			m_Character.VehicleControl.OutVehicle -= OnOutVehicle;
		}
	}
}
