/*
 * Drives the crosshair: it applies one dispersion value to two scaling aims, SetAimMode shows
 * exactly one of those aims, and ActiveAdditionalAim shows a third marker for a fixed time through
 * a coroutine.
 */
using UnityEngine;
using System.Collections;

public class UIAimPanel : MonoBehaviour
{
    [SerializeField]
    private UIAimScaling m_Aim1;
    [SerializeField]
    private UIAimScaling m_Aim2;
    [SerializeField]
    private GameObject m_Aim3;
    [SerializeField]
    private RectTransform m_AutoAimZone;

    private Coroutine m_AddinionalAimTimeWait;
    [SerializeField]
    private float m_TimeAdditionalAim = 0.5f;
    private YieldInstruction m_TimeWaitAddAim;
    private GameObject m_SelfGO;

    #region MonoBehaviour
    private void Awake()
    {
        // The wait is built once, so changing m_TimeAdditionalAim after Awake has no effect.
        m_TimeWaitAddAim = new WaitForSeconds(m_TimeAdditionalAim);
        m_SelfGO = gameObject;
    }

    public bool CheckInsideAutoAimZone()
    {
        Debug.LogError("No Release");
        return true;
    }
    #endregion

    public bool Active
    {
        get { return m_SelfGO.activeSelf && m_SelfGO.activeInHierarchy; }
        set
        {
            if (m_SelfGO.activeSelf != value)
                m_SelfGO.SetActive(value);
        }
    }

    public void SetAimDispersion(float value)
    {
        m_Aim1.Set(value);
        m_Aim2.Set(value);
    }

    public void SetAimMode(bool state)
    {
        m_Aim2.SetActive(state);
        m_Aim1.SetActive(!state);
    }

    public void ActiveAdditionalAim()
    {
        // Any running flash is stopped first, so a repeated call restarts the full delay.
        if (m_AddinionalAimTimeWait != null)
            StopCoroutine(m_AddinionalAimTimeWait);
        m_AddinionalAimTimeWait = null;
        // A coroutine cannot be started on an inactive object, so when the panel is hidden the
        // marker is simply switched off.
        if (Active)
            m_AddinionalAimTimeWait = StartCoroutine(AdditionalAim());
        else
            m_Aim3.SetActive(false);
    }

    #region MonoBehaviour
    private void OnEnable()
    {
        // Every enable starts with the marker hidden, since a flash cut short by disabling never
        // reaches its hide step.
        m_Aim3.SetActive(false);
    }

    private void OnDisable()
    {
        if (m_AddinionalAimTimeWait != null)
            StopCoroutine(m_AddinionalAimTimeWait);
        // Clearing the handle lets the next ActiveAdditionalAim skip stopping a coroutine that has
        // already ended.
        m_AddinionalAimTimeWait = null;
    }

    private IEnumerator AdditionalAim()
    {
        m_Aim3.SetActive(true);
        yield return m_TimeWaitAddAim;
        m_Aim3.SetActive(false);
    }
    #endregion
}
