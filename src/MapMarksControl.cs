/*
 * Keeps minimap marks for vehicles as a singleton. AddMarks builds a pulsing, map-scaled MapObject
 * from the icon entry for the vehicle's category. It hands that object to the nested Vehicle list,
 * which registers it with MapObjectController and CheckPointArrow. A mark is dropped when OnSeat
 * reports its vehicle, when the vehicle dies, or when a lookup finds its VehicleInfo destroyed.
 * The seat watcher is active only while the list is non-empty. Init runs from Start and creates
 * the list, so marks can be added only after Start.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Maps;

public class MapMarksControl : MonoSingleton<MapMarksControl>
{
	public enum Type
	{
		Vehicle,
		GiftBox
	}
	[Serializable]
	private class Node
	{
		public Type Type;
		public Sprite Icon;
		public Vector2 SizeIconOnMiniMap;
		public Node() : base() {}
	}
	[SerializeField]
	private List<Node> m_Marks;
	[Serializable]
	private class VehicleSpriteType
	{
		public CategoryVehicle Category;
		public MapObjectInfo MapInfo;
		public VehicleSpriteType() : base() {}
	}
	[SerializeField]
	private VehicleSpriteType[] m_VehicleIcons;
	private class Vehicle
	{
		private struct Node
		{
			public MapObject MapObject;
			public VehicleInfo Veh;
			public Transform Target;
		}
		private List<Node> m_List;
		private PlayerVehicleInOutControl m_CharVehEvents;
		public Vehicle() : base() {}
		public void Init()
		{
			m_List = new List<Node>(20);
			m_CharVehEvents = new PlayerVehicleInOutControl(OnSeat, null);
			// Subscribes to a static event; Disable, called from OnDisable, removes the handler.
			UnitStaticEvents.Death += OnDeath;
		}
		public void Disable()
		{
			UnitStaticEvents.Death -= OnDeath;
		}
		public void Add(VehicleInfo veh, MapObject mapObject)
		{
			// A null or already listed vehicle is not added, and the watcher is switched off if
			// the list is now empty, for example after IndexOf pruned destroyed entries.
			if(veh == null || Contains(veh))
			{
				if(m_List.Count <= 0)
					Active(false);
				return;
			}
			Transform veh_tf = veh.transform;
			mapObject.SetTarget(veh_tf);
			MapObjectController.Static_Registry(mapObject);
			CheckPointArrow.Static_AddTarget(veh_tf);
			m_List.Add(new Node()
			{
				MapObject = mapObject,
				Veh = veh,
				Target = veh_tf
			});
			// The seat watcher is switched on once there is at least one mark.
			Active(true);
		}
		public void Remove(VehicleInfo veh)
		{
			if(veh == null) return;
			int index = IndexOf(veh);
			if(index != -1)
			{
				RemoveAt(index);
			}
		}
		private void RemoveAt(int index)
		{
			Node node = m_List[index];
			m_List.RemoveAt(index);
			MapObjectController.Static_Unregistry(node.MapObject);
			CheckPointArrow.Static_Remove(node.Veh.transform);
			// The watcher is switched off when the last mark goes.
			if(m_List.Count <= 0)
				Active(false);
		}
		private int IndexOf(VehicleInfo veh)
		{
			// Walks backwards so entries can be removed mid-loop. A destroyed VehicleInfo is
			// unregistered through the cached Target, so every lookup also cleans the list.
			for(int i = m_List.Count-1; i >= 0; i--)
			{
				
				// Значит убили и он ушёл на пэл
				if(m_List[i].Veh == null)
				{
					MapObjectController.Static_Unregistry(m_List[i].MapObject);
					CheckPointArrow.Static_Remove(m_List[i].Target);
					m_List.RemoveAt(i);
					if(m_List.Count <= 0)
						Active(false);
					continue;
				}
				// Если нашли
				if(m_List[i].Veh == veh) return i;
			}
			return -1;
		}
		private bool Contains(VehicleInfo veh)
		{
			return IndexOf(veh) != -1;
		}
		public void Active(bool state)
		{
			m_CharVehEvents.Active(state);
		}
		private void OnSeat(VehicleInfo veh)
		{
			Remove(veh);
		}
		private void OnDeath(object sender, DeathArgs args)
		{
			// Every unit death reaches this handler. The sender's VehicleInfo, if it has one, is
			// removed, and Remove ignores null.
			if(m_List.Count <= 0) return;
			MonoBehaviour mono = sender as MonoBehaviour;
			if(mono == null) return;
			Remove(mono.GetComponent<VehicleInfo>());
		}
	}
	private readonly Vehicle m_VehicleMarks = new Vehicle();
	private Node GetMarksInfo(Type type)
	{
		// Scans from the end, so when types repeat the last entry wins; returns null if none
		// matches.
		for(int i = m_Marks.Count-1; i >= 0; i--)
		{
			if(m_Marks[i].Type == type)
				return m_Marks[i];
		}
		return null;
	}
	private VehicleSpriteType GetVehicleMarksInfo(CategoryVehicle type)
	{
		// Same backward search, over the category icon entries.
		for(int i = m_VehicleIcons.Length-1; i >= 0; i--)
		{
			if(m_VehicleIcons[i].Category == type)
				return m_VehicleIcons[i];
		}
		return null;
	}
	private void Start()
	{
		m_VehicleMarks.Init();
	}
	private void OnDisable()
	{
		m_VehicleMarks.Disable();
	}
	public void AddMarks(Type type, object target)
	{
		switch(type)
		{
			case Type.Vehicle:
			{
				VehicleInfo veh = target as VehicleInfo;
				if(veh == null) return;
				// The icon comes from m_VehicleIcons by the vehicle's category, not from m_Marks.
				m_VehicleMarks.Add(veh, CreateMapObject(GetVehicleMarksInfo(veh.VehicleType).MapInfo));
				break;
			}
			case Type.GiftBox:
			{

				break;
			}
		}
	}
	private MapObject CreateMapObject(MapObjectInfo mapInfo)
	{
		// Both animation flags and MaxDist -1 are set on every info passed in, whether it comes
		// from the inspector or from the sprite overload.
		mapInfo.AnimationMapScaleable = true;
		mapInfo.AnimationPulsing = true;
		mapInfo.MaxDist = -1;
		return new MapObject(mapInfo);
	}
	private MapObject CreateMapObject(Sprite sprite)
	{
		MapObjectInfo mapInfo = new MapObjectInfo();
		mapInfo.Sprite = sprite;
		
		return CreateMapObject(mapInfo);
	}
}
