/*
 * Alternately shows one of two objects, swapping every m_Speed seconds of TimeManager time;
 * disabling the component hides both.
 */
using UnityEngine;

public class PingPongSwitcher:MonoBehaviour
{
    [SerializeField] GameObject m_GO1, m_GO2;
    [SerializeField] float m_Speed = 3;
    float m_Timer;

    void OnEnable()
    {
        if (!m_GO1 && !m_GO2)
        {
            enabled = false;
            return;
        }

        PingPong(true);
    }

    public void Deactive()
    {
        if (m_GO1) m_GO1.SetActive(false);
        if (m_GO2) m_GO2.SetActive(false);
    }

    void OnDisable()
    {
        Deactive();
    }

    void PingPong(bool state)
    {
        if (m_GO1) m_GO1.SetActive(state);
        if (m_GO2) m_GO2.SetActive(!state);

        m_Timer = m_Speed;
    }

    void Update()
    {
        if (m_Timer <= 0)
        {
            // The next state is the inverse of m_GO1, or m_GO2's current state when only m_GO2 is
            // set, which PingPong then inverts for it.
            PingPong(m_GO1 ? !m_GO1.activeSelf : m_GO2.activeSelf);
        }
        else
        {
            m_Timer -= TimeManager.TimeDeltaTime;
        }
    }
}
