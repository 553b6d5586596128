/*
 * Singleton on-screen tooltip whose static Show, Hide and GetMessage forward to the instance only
 * when Can holds, so early calls do nothing or return an empty string. Visibility works on two
 * levels. ActiveTooltip switches the Text's GameObject and the optional m_GO. CheckDialog runs
 * every frame and after each new message; it disables only the Text component while DialogViewer
 * shows a dialog and re-enables it afterwards.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScreenMessage : MonoSingleton<ScreenMessage>
{
    [SerializeField] private Text m_Tooltip;
    [SerializeField] private GameObject m_GO;

    protected override void OnAwake()
    {
        if (m_Tooltip == null)
        {
            m_Tooltip = GetComponentInChildren<Text>(true);
        }

        // Starts hidden; a message appears only after a Show call.
        ActiveTooltip(false);
    }

    private void ActiveTooltip(bool state)
    {
        if (m_Tooltip)
        {
            m_Tooltip.gameObject.SetActive(state);
        }
        if (m_GO)
        {
            m_GO.SetActive(state);
        }
    }

    private bool IsActiveTooltip
    {
        get
        {
            // The Text component must also be enabled, so while a dialog suppresses it GetMessage
            // returns an empty string even though the tooltip is switched on.
            return m_Tooltip != null && m_Tooltip.gameObject.activeSelf && m_Tooltip.isActiveAndEnabled;
        }
    }

    public string GetMessageInner()
    {
        return IsActiveTooltip ? m_Tooltip.text : string.Empty;
    }

    public static string GetMessage()
    {
        return Can ? m_I.GetMessageInner() : string.Empty;
    }

    public static void Show(string msg)
    {
        if (Can)
        {
            m_I.ShowTooltip(msg);
        }
    }

    public static void Show(string msg, float duration)
    {
        if (Can)
        {
            m_I.ShowTooltip(msg, duration);
        }
    }

    public static void Show()
    {
        if (Can)
        {
            m_I.ShowTooltip();
        }
    }

    public static void Hide()
    {
        if (Can)
        {
            m_I.HideTooltip();
        }
    }

    public void ShowTooltip(string newTooltip, float duration)
    {
        ShowTooltip(newTooltip);
        StartCoroutine(HideToolTip(duration));
    }

    public void ShowTooltip(string newTooltip)
    {
        // Null or empty text is ignored and the current state stays.
        if (string.IsNullOrEmpty(newTooltip))
        {
            return;
        }

        if (!m_Tooltip)
        {
            // This fallback searches this GameObject only, unlike the child search in OnAwake.
            m_Tooltip = GetComponent<Text>();
        }

        if (m_Tooltip)
        {
            m_Tooltip.text = newTooltip;
            ActiveTooltip(true);
           
            CheckDialog();
        }
    }

    private IEnumerator HideToolTip(float delay)
    {
        // A zero or negative duration hides the tooltip at once.
        if (delay <= 0f)
        {
            HideTooltip();
            yield break;
        }
        yield return new WaitForSeconds(delay);
        HideTooltip();
    }

    /// <summary>
    /// Shows again whatever text the Text still holds.
    /// </summary>
    public void ShowTooltip()
    {
        ActiveTooltip(true);
    }

    public void HideTooltip()
    {
        ActiveTooltip(false);
    }

    private void Update()
    {
        CheckDialog();
    }

    private void CheckDialog()
    {
        if (m_Tooltip && DialogViewer.I)
        {
            if (DialogViewer.I.IsDialogShow && m_Tooltip.enabled)
            {
                m_Tooltip.enabled = false;
            }
            else if (DialogViewer.I.IsDialogShow == false && m_Tooltip.enabled == false)
            {
                m_Tooltip.enabled = true;
            }
        }
    }
}
