/*
 * Keeps a pooled list of key/state nodes for a character. Live nodes fill indices 0 to m_LastElem
 * minus 1, and freed nodes wait after them for reuse by InnerAdd. Keys are compared by reference,
 * and the last node found is remembered in m_CacheLast, which subclasses store, so repeated calls
 * on one key skip the search. SetCharacter wraps the swap of m_Character between Bind(0) and
 * Bind(1).
 */
using System.Collections.Generic;

public abstract class CharacterEventsMediator : BindBase
{
	protected class InnerNode
	{
		public object Key;

		public int State;
	}

	protected CharacterInfo m_Character;

	protected List<InnerNode> m_List;

	protected int m_LastElem;

	protected abstract InnerNode m_CacheLast { get; set; }

	protected abstract InnerNode CreateNode { get; }

	public CharacterEventsMediator(int cap)
	{
		m_List = new List<InnerNode>(cap);
	}

	public CharacterEventsMediator(CharacterInfo chara, int cap)
		: this(cap)
	{
		SetCharacter(chara);
	}

	public void SetCharacter(CharacterInfo chara)
	{
		Bind(0);
		m_Character = chara;
		Bind(1);
	}

	public bool Contains(object key)
	{
		if (key == null)
		{
			return false;
		}
		return IndexOf(key) != -1;
	}

	public void SetState(object key, int state)
	{
		if (key != null)
		{
			if (!CheckCache(key))
			{
				m_CacheLast = Get(key);
			}
			if (m_CacheLast != null)
			{
				m_CacheLast.State = state;
			}
		}
	}

	public void Add(object key, int state = -1)
	{
		if (key != null && !Contains(key))
		{
			m_CacheLast = InnerAdd(key, state);
		}
	}

	public void AddOrSet(object key, int state = -1)
	{
		if (key != null)
		{
			if (!CheckCache(key))
			{
				m_CacheLast = AddGet(key);
			}
			// AddGet returns either the existing node or a newly added one, so the state lands on
			// the entry for this key.
			m_CacheLast.State = state;
		}
	}

	public bool Remove(object key)
	{
		int num = IndexOf(key);
		bool flag = num != -1;
		if (flag)
		{
			InnerNode item = m_List[num];
			// Example: with nodes A, B, C and m_LastElem 3, removing A gives B, C, A with
			// m_LastElem 2, so the next InnerAdd reuses A's node at index 2.
			m_List.RemoveAt(num);
			m_List.Add(item);
			m_LastElem--;
			item.Key = null;
			item.State = -1;
		}
		// The cache is dropped even when nothing was removed.
		m_CacheLast = null;
		return flag;
	}

	protected int IndexOf(object key)
	{
		if (key != null)
		{
			for (int num = m_List.Count - 1; num >= 0; num--)
			{
				InnerNode innerNode = m_List[num];
				// A freed node has a null Key and null keys are filtered out above, so only live
				// nodes match; a hit also refreshes the cache, which is why Contains updates it
				// too.
				if (innerNode.Key == key)
				{
					m_CacheLast = innerNode;
					return num;
				}
			}
		}
		return -1;
	}

	protected bool CheckCache(object key)
	{
		if (m_CacheLast != null)
		{
			return m_CacheLast.Key == key;
		}
		return false;
	}

	protected InnerNode InnerAdd(object key, int state)
	{
		InnerNode innerNode;
		if (m_LastElem < m_List.Count)
		{
			innerNode = m_List[m_LastElem];
		}
		else
		{
			innerNode = CreateNode;
			m_List.Add(innerNode);
		}
		m_LastElem++;
		innerNode.Key = key;
		innerNode.State = state;
		return innerNode;
	}

	protected InnerNode Get(object key)
	{
		for (int num = m_List.Count - 1; num >= 0; num--)
		{
			if (m_List[num].Key == key)
			{
				return m_List[num];
			}
		}
		return null;
	}

	protected InnerNode AddGet(object key)
	{
		InnerNode innerNode = Get(key);
		if (innerNode == null)
		{
			innerNode = InnerAdd(key, -1);
		}
		return innerNode;
	}
}
