/*
 * Test-only panel that can add money to the player at start or from the context menu, toggles the
 * FPS display, and tells other code whether mission testing is on.
 */
using UnityEngine;

public class MainTestPanel : MonoBehaviour
{

    [SerializeField]
    bool m_TestMode;
    [SerializeField]
    bool m_MissionTest;
    [SerializeField]
    bool m_AddMoneyOnStart;
    [SerializeField]
    int m_CountMoney = 100000;
    [SerializeField]
    bool m_ShowFPS = true;
    [SerializeField]
    FPSCounter m_FPSUI;
    [SerializeField]
    int m_PersistentMoney;
    [ContextMenu("GetPersistentMoney")]
    void GetPersistentMoney()
    {
        MonoSingleton<PlayerController>.I.ControlCurrency.Money += m_PersistentMoney;
    }
    /// <summary>
    /// Set only when test mode is on, so Can and IsMissionTest are false otherwise.
    /// </summary>
    static MainTestPanel I;
    public static bool Can
    {
        get
        {
            return I != null && I.gameObject != null;
        }
    }
    public static bool IsMissionTest
    {
        get
        {
            return Can && I.m_MissionTest && I.m_TestMode;
        }
    }

    private void Awake()
    {
        if (!m_TestMode)
        {
            Destroy(gameObject);
            return;
        }
        I = this;
        if (m_FPSUI)
        {
            // destroyOnStart is set to the opposite of m_ShowFPS.
            m_FPSUI.destroyOnStart = !m_ShowFPS;
        }
    }

    void Start()
    {
        if (m_AddMoneyOnStart)
        {
            MonoSingleton<PlayerController>.I.ControlCurrency.Money += m_CountMoney;
        }
    }
}
