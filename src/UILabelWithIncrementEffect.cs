using UnityEngine;

/// <summary>
/// Label whose number runs from the old value to the new one instead of jumping: Set(prev, value)
/// starts the run at prev, Set(value) starts it at the number shown now. The run takes
/// m_Duration seconds of unscaled time, so it also plays while the game is paused. The first value
/// set, and a set while the label is not active, is shown at once.
/// </summary>
public class UILabelWithIncrementEffect : UILabel
{
    [SerializeField]
    private float m_Duration = 0.5f;

    private bool m_HasValue;
    private bool m_Increment;
    private int m_From;
    private int m_Target;
    private int m_Shown;
    private float m_Timer;

    public override void Set(int value)
    {
        Set(m_HasValue ? m_Shown : value, value);
    }

    public override void Set(int prev, int value)
    {
        m_HasValue = true;
        m_From = prev;
        m_Target = value;
        m_Timer = 0;

        m_Increment = prev != value && m_Duration > 0 && isActiveAndEnabled;
        Show(m_Increment ? prev : value);
    }

    private void Update()
    {
        if (!m_Increment)
            return;

        m_Timer += TimeManager.UnscaledDeltaTime;
        float t = Mathf.Clamp01(m_Timer / m_Duration);
        if (t >= 1)
            m_Increment = false;

        Show(m_From + (int)((m_Target - m_From) * t));
    }

    private void Show(int value)
    {
        m_Shown = value;
        base.Set(value);
    }
}
