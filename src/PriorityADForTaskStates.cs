using System;
using UnityEngine;

/// <summary>
/// Какую рекламу показывать на каждое состояние задания (индекс - TaskDefStates).
/// Значение - параметр what для AdGenerator.Static_ShowAnyAD, меньше нуля - без рекламы.
/// </summary>
[Serializable]
public class PriorityADForTaskStates
{
	[SerializeField]
	private int[] m_Priorities;
	[SerializeField]
	private bool m_Force;

	public void Init()
	{
		int count = Enum.GetValues(typeof(TaskDefStates)).Length;
		if (m_Priorities == null)
			m_Priorities = new int[0];
		if (m_Priorities.Length < count)
		{
			int old = m_Priorities.Length;
			Array.Resize(ref m_Priorities, count);
			for (int i = old; i < count; i++)
				m_Priorities[i] = -1;
		}
	}

	public void ChooseAd(int state)
	{
		if (m_Priorities == null || state < 0 || state >= m_Priorities.Length)
			return;
		int what = m_Priorities[state];
		if (what < 0)
			return;
		AdGenerator.Static_ShowAnyAD(m_Force, what);
	}
}
