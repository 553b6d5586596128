/*
 * Measures how long something takes, for analytics. While Active it adds up time (real time by
 * default, so pauses count) and raises EndPeriod each time the total passes one of the
 * boundaries in m_Periods (seconds, ascending). GetCurrentPeriodString names the period the
 * total is in now ("5-10", "More 60"), and Restart starts the count again from zero.
 */
using UnityEngine;

public class ComponentPeriods : MonoBehaviour
{
    /// <summary>
    /// Данные о закончившемся периоде
    /// </summary>
    public class Args
    {
        /// <summary>
        /// Номер закончившегося периода
        /// </summary>
        public readonly int Index;
        public readonly float From;
        public readonly float To;

        public Args(int index, float from, float to)
        {
            Index = index;
            From = from;
            To = to;
        }

        /// <summary>
        /// "from-to", or only "to" without withFrom. For example, the period from 5 to 10 seconds
        /// gives "5-10".
        /// </summary>
        public string GetPeriodString(bool withFrom)
        {
            return ImprovedPeriods.PeriodString(From, To, withFrom);
        }
    }

    [SerializeField]
    private float[] m_Periods = new float[0];

    [SerializeField]
    private bool m_Active = true;

    [SerializeField]
    private bool m_UnscaledTime = true;

    private ImprovedPeriods m_Helper;
    private float m_Time;
    private int m_NextIndex;

    public event MonoBehaviourEventHandler<Args> EndPeriod;

    public bool Active
    {
        get { return m_Active; }
        set { m_Active = value; }
    }

    private ImprovedPeriods Helper
    {
        get
        {
            if (m_Helper == null)
                m_Helper = new ImprovedPeriods(m_Periods);
            return m_Helper;
        }
    }

    public void Restart()
    {
        m_Time = 0f;
        m_NextIndex = 0;
    }

    public string GetCurrentPeriodString()
    {
        return Helper.GetStringByValue(m_Time);
    }

    private void Update()
    {
        if (!m_Active) return;

        m_Time += m_UnscaledTime ? TimeManager.UnscaledDeltaTime : TimeManager.TimeDeltaTime;

        var helper = Helper;
        // Several boundaries passed in one frame each raise their own event, in order.
        while (m_NextIndex < helper.Count && m_Time > helper[m_NextIndex])
        {
            int index = m_NextIndex;
            m_NextIndex++;
            var call = EndPeriod;
            if (call != null)
                call(this, new Args(index, index == 0 ? 0f : helper[index - 1], helper[index]));
        }
    }
}
