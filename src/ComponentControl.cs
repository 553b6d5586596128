/*
 * Keeps components both in a serialized list and in a dictionary keyed by Keys with Keys.Comparer.
 * Register refuses null components, components already listed and keys already used, so each
 * registered pair is in both; each Unregister removes from both. Components placed in the list
 * from the Inspector have no key.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ComponentControl<T> : MonoBehaviour where T : Component
{
	[SerializeField]
	protected List<T> m_Components;

	protected Dictionary<Keys, T> m_ComponentsByKey = new Dictionary<Keys, T>(20, Keys.Comparer);

	public List<T> GetListComponents()
	{
		// Hands out the live list, so changes made through it bypass the dictionary.
		return m_Components;
	}

	public bool Contains(Keys key)
	{
		return m_ComponentsByKey.ContainsKey(key);
	}

	public bool Contains(T component)
	{
		if (component != null)
		{
			return m_Components.Contains(component);
		}
		return false;
	}

	public void Register(Keys key, T component)
	{
		if (component == null || m_Components.Contains(component) || m_ComponentsByKey.ContainsKey(key))
		{
			return;
		}
		m_Components.Add(component);
		m_ComponentsByKey.Add(key, component);
	}

	public void Unregister(Keys key)
	{
		if (m_ComponentsByKey.TryGetValue(key, out T value))
		{
			m_Components.Remove(value);
			m_ComponentsByKey.Remove(key);
		}
	}

	public void Unregister(T component)
	{
		if (!m_Components.Remove(component))
		{
			return;
		}
		Dictionary<Keys, T>.KeyCollection keys = m_ComponentsByKey.Keys;
		// Finds the first key mapped to the component; the break ends the enumeration right after
		// the removal, so the dictionary is not enumerated after being changed.
		foreach (Keys item in keys)
		{
			if (m_ComponentsByKey[item] == component)
			{
				m_ComponentsByKey.Remove(item);
				break;
			}
		}
	}
}
