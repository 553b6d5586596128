/*
 * A timed change from one state to another. Start calls OnStart and then counts the given time
 * down in Update (TimeManager time); when it runs out, or at once for a zero time, Complete is
 * called. Cancel stops a running transition and, unless told otherwise, reports it through Break.
 */
public abstract class Transition
{
    private bool m_IsActive;
    private float m_Timer;

    /// <summary>
    /// Переход начат и ещё не завершён.
    /// </summary>
    public bool IsActive { get { return m_IsActive; } }

    /// <summary>
    /// Переход прерван до завершения.
    /// </summary>
    public abstract void Break();

    /// <summary>
    /// Переход завершён.
    /// </summary>
    public abstract void Complete();

    /// <summary>
    /// Переход начался.
    /// </summary>
    protected abstract void OnStart();

    /// <param name="time">Длительность в секундах; 0 и меньше - завершение сразу.</param>
    /// <param name="breakActive">Прервать (с Break) уже идущий переход.</param>
    public void Start(float time, bool breakActive = true)
    {
        if (m_IsActive && breakActive)
            Cancel(true);
        m_IsActive = true;
        m_Timer = time;
        OnStart();
        if (m_Timer <= 0f)
            Finish();
    }

    /// <param name="callBreak">Сообщить о прерывании через Break.</param>
    public void Cancel(bool callBreak = true)
    {
        if (!m_IsActive)
            return;
        m_IsActive = false;
        if (callBreak)
            Break();
    }

    public void Update()
    {
        if (!m_IsActive)
            return;
        m_Timer -= TimeManager.TimeDeltaTime;
        if (m_Timer <= 0f)
            Finish();
    }

    private void Finish()
    {
        m_IsActive = false;
        Complete();
    }
}
