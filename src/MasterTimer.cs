/*
 * Countdown/count-up timer that reads the scaled frame time itself (TimeManager.TimeDeltaTime),
 * so it stands still while the game is paused. K multiplies the time that passes.
 * - Tick counts Timer down to 0 and is true from then on, until the caller refills it with
 *   SetTimerToMax (or sets Timer).
 * - ImprovedTick is the periodic form: when Timer runs out it is true for that call and Timer is
 *   refilled with Max at once.
 * - Tack counts Timer up to Max and is true from then on, until the caller sets Timer back.
 * Example: new MasterTimer(0.3f, 0.3f, 1f).ImprovedTick() is true about every 0.3 seconds.
 */
public class MasterTimer
{
    private float m_Timer;
    private float m_Max;
    private float m_K;

    public MasterTimer(float timer, float max, float k)
    {
        Set(timer, max, k);
    }

    /// <summary>
    /// Текущее значение таймера
    /// </summary>
    public float Timer
    {
        get { return m_Timer; }
        set { m_Timer = value; }
    }

    public void Set(float timer, float max, float k)
    {
        m_Timer = timer;
        m_Max = max;
        m_K = k;
    }

    public void SetMax(float max)
    {
        m_Max = max;
    }

    public void SetTimerToMax()
    {
        m_Timer = m_Max;
    }

    /// <summary>
    /// Обратный отсчет до нуля; true, когда таймер истек (и пока его не заполнят снова)
    /// </summary>
    public bool Tick()
    {
        if (m_Timer > 0f)
        {
            m_Timer -= TimeManager.TimeDeltaTime * m_K;
            if (m_Timer > 0f)
                return false;
            m_Timer = 0f;
        }
        return true;
    }

    /// <summary>
    /// Периодический отсчет: true в вызове, где таймер истек; таймер сразу заполняется снова
    /// </summary>
    public bool ImprovedTick()
    {
        m_Timer -= TimeManager.TimeDeltaTime * m_K;
        if (m_Timer > 0f)
            return false;
        m_Timer = m_Max;
        return true;
    }

    /// <summary>
    /// Прямой отсчет до Max; true, когда Max достигнут (и пока таймер не сбросят)
    /// </summary>
    public bool Tack()
    {
        if (m_Timer < m_Max)
        {
            m_Timer += TimeManager.TimeDeltaTime * m_K;
            if (m_Timer < m_Max)
                return false;
            m_Timer = m_Max;
        }
        return true;
    }
}
