/*
 * Deadline timer: Start stores the current clock plus a period, and CheckEnd reports whether the
 * clock has passed that point; m_RealTime selects unscaled real time instead of scaled game time.
 */
using UnityEngine;

[System.Serializable]
public class Period 
{
	[SerializeField]
	private float m_PeriodTime;

	[SerializeField]
	private bool m_RealTime;

	/// <summary>
	/// Before any Start this is 0, so CheckEnd is true as soon as the clock exceeds 0.
	/// </summary>
	private float timer;

	public Period (){}
	public Period (float PeriodTime)
	{
		m_PeriodTime = PeriodTime;
	}

	public void Start()
	{
		// Example: Time.time 10 and a period of 2 give timer 12, and CheckEnd turns true once the
		// clock passes 12.
		timer = (m_RealTime ? Time.realtimeSinceStartup : Time.time) + m_PeriodTime;
	}

	/// <summary>
	/// Uses the given period for this run only; m_PeriodTime is left unchanged.
	/// </summary>
	public void Start(float PeriodTime)
	{
		timer = (m_RealTime ? Time.realtimeSinceStartup : Time.time) + PeriodTime;
	}

	/// <summary>
	/// Проверяет, наступило ли время таймера
	/// </summary>
	public bool CheckEnd ()
	{
		return (m_RealTime ? Time.realtimeSinceStartup : Time.time) > timer;
	}


}
