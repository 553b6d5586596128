/*
 * ComponentControl for colliders that adds a GameObject membership test and layer changes on all
 * colliders or on one keyed collider; the explicit interface members forward to the base class's
 * Register and Unregister.
 */
using UnityEngine;

public sealed class ColliderControl : ComponentControl<Collider>, IColliderControl, IComponentControl<Collider>
{
	public bool Contains(GameObject go)
	{
		if (go != null)
		{
			// Only the first Collider on the object, as found by GetComponent, is checked.
			return Contains(go.GetComponent<Collider>());
		}
		return false;
	}

	public void AllChangeLayer(int layer)
	{
		for (int num = m_Components.Count - 1; num >= 0; num--)
		{
			Collider collider = m_Components[num];
			// Destroyed colliders still in the list are skipped.
			if (!(collider == null))
			{
				collider.gameObject.layer = layer;
			}
		}
	}

	public void ChangeLayerByKey(Keys key, int layer)
	{
		if (m_ComponentsByKey.TryGetValue(key, out Collider value))
		{
			value.gameObject.layer = layer;
		}
	}

	void IComponentControl<Collider>.Register(Keys key, Collider component)
	{
		Register(key, component);
	}

	void IComponentControl<Collider>.Unregister(Keys key)
	{
		Unregister(key);
	}

	void IComponentControl<Collider>.Unregister(Collider component)
	{
		Unregister(component);
	}
}
