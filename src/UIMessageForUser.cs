/*
 * Shows a message to the player in one of two views: the main panel, with either plain text or
 * text with an icon, or a separate attention window used for Message2. SetParameters fills one
 * view, hides the other, then turns the whole object on through Active.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMessageForUser : MonoBehaviour
{
    [Header("UI")]
    public Text OnlyMessage;
    [Header("UI")]
    public Text MessageWithIcon;
    public Image Icon;
    public GameObject PanelObject;
    public UIPointerDownUpElements Button;
    [SerializeField]
    private AttentionWindow m_AttentionWindow;

    private bool __isInit = false;
    bool isActive = false;
    public bool IsActive { get { return isActive; } }
    /// <summary>
    /// __isInit makes the first call always reach SetActive; after that, calls repeating the
    /// current state are skipped.
    /// </summary>
    public void Active(bool state)
    {
        if (isActive == state && __isInit)
            return;
        __isInit = true;
        isActive = state;
        gameObject.SetActive(state);
    }

    public void SetParameters(string panelText, TypeMessageForUser type = TypeMessageForUser.StopGameMessage)
    {
        // Visual 0 is always hidden, and visual 1 is shown only for icon messages.
        Button.ShowVisual(0, false);
        Button.ShowVisual(1, type == TypeMessageForUser.MessageWithIcon);

        if (type != TypeMessageForUser.Message2)
        {
            OnlyMessage.enabled = type == TypeMessageForUser.StopGameMessage;
            MessageWithIcon.enabled = type == TypeMessageForUser.MessageWithIcon;
            Icon.enabled = type == TypeMessageForUser.MessageWithIcon;

            switch (type)
            {
                case (TypeMessageForUser.StopGameMessage):
                    OnlyMessage.text = panelText;
                    break;
                case (TypeMessageForUser.MessageWithIcon):
                    MessageWithIcon.text = panelText;
                    break;
            }
            // Hiding the attention window also runs its callback, when one is set, on every
            // non-Message2 message.
            m_AttentionWindow.SetActive(false);
            PanelObject.SetActive(true);
        }
        else
        {
            m_AttentionWindow.SetText(panelText);
            m_AttentionWindow.SetActive(true);
            PanelObject.SetActive(false);
        }
     
        Active(true);
    }

    [System.Serializable]
    class AttentionWindow
    {
        [SerializeField]
        Text m_Text;
        [SerializeField]
        GameObject m_GameObject;
        System.Action m_Callback;
        public void Init()
        {
            SetActive(false);
        }
        public void SetActive(bool state)
        {
            m_GameObject.SetActive(state);
            if (!state)
            {
                if (m_Callback != null)
                    m_Callback();
            }
        }
        public void SetText(string s)
        {
            m_Text.text = s;
        }
        public void SetCallback(System.Action act)
        {
            m_Callback = act;
        }

        /// <summary>
        /// Ignores the press (state true) and closes the window on release.
        /// </summary>
        void OnClick(int id, bool state)
        {
            if (state)
                return;
            SetActive(false);
        }
    }

}
