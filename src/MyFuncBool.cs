/*
 * Keeps a list of bool callbacks, each held once, and evaluates them as one condition: CheckOr
 * needs any callback to be true and CheckAnd needs all of them to be true. The + and - operators
 * add and remove callbacks and do nothing for a null receiver. Converting an instance to bool runs
 * the OR check.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Класс, который является оболочкой над делегатами, 
/// предоставляющий возможность работы с ними
/// как с одной функцией, но с внутренней логикой делегата.
/// 
/// Для коллекции действий класса используются логические операторы
/// AND и OR, в механизме не реализован геттер для получения результата выполнения,
/// поскольку этот класс должен использоваться только для накапливания действий и выполнения их.
/// </summary>
public class MyFuncBool
{
	private readonly List<Func<bool>> m_List;

	public MyFuncBool(int cap)
	{
		m_List = new List<Func<bool>>(cap);
	}

	public int Count => m_List.Count;

	public void Clear() => m_List.Clear();

	/// <summary>
	/// Contains reports false for null, so a null callback gets stored here; the next check pass
	/// removes it.
	/// </summary>
	public void Add(Func<bool> elem)
	{
		if (Contains(elem))
			return;

		m_List.Add(elem);
	}

	public bool Remove(Func<bool> elem)
	{
		if(elem == null)
			return false;
		
		return m_List.Remove(elem);
	}

	public bool Contains(Func<bool> elem)
	{
		if(elem == null)
			return false;
		
		return m_List.Contains(elem);
	}
#region Logic

	/// <summary>
	/// Проверяет все функции на истинность, 
	/// логическая связка внутри Or
	/// </summary>
	public bool CheckOr()
	{
		// Walks backwards so RemoveAt leaves unvisited indexes intact. It stops at the first true,
		// so later-added callbacks run first and earlier ones may never run. An empty list gives
		// false.
		for (var i = m_List.Count - 1; i >= 0; i--)
		{
			var func = m_List[i];

			if (func == null)
			{
				m_List.RemoveAt(i);
				continue;
			}

			if (func())
				return true;
		}

		return false;
	}

	/// <summary>
	/// Проверяет все функции на истинность, 
	/// логическая связка внутри And
	/// </summary>
	public bool CheckAnd()
	{
		// Same backward walk, stopping at the first false; an empty or all-null list gives true.
		for (var i = m_List.Count - 1; i >= 0; i--)
		{
			var func = m_List[i];

			if (func == null)
			{
				m_List.RemoveAt(i);
				continue;
			}
			if (!func())
				return false;
		}

		return true;
	}
#endregion

#region Operations
	public static MyFuncBool operator + (MyFuncBool listeners, Func<bool> listener)
	{
		if (listeners != null)
			listeners.Add(listener);

		return listeners;
	}

	public static MyFuncBool operator - (MyFuncBool listeners, Func<bool> listener)
	{
		if (listeners != null)
			listeners.Remove(listener);

		return listeners;
	}

	public static implicit operator bool (MyFuncBool listeners)
	{
		return listeners != null && listeners.CheckOr();
	}
#endregion
}
