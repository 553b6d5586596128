/*
 * Shows messages on a UIMessageForUser panel and pauses the game for every type except
 * StopGameMessage; the panel's button closes the message and unpauses. When the app loses focus it
 * shows a localized pause message of the StopGameMessage type. When focus returns, that message is
 * hidden if it is still the one shown. Focus changes with options equal to 1 are ignored.
 */
using UnityEngine;

public class ControllerMessageForUser : MonoSingleton<ControllerMessageForUser>
{
    [SerializeField]
    private UIMessageForUser UIMessagePanel;

    [ContextMenu("Test")]
    private void Test()
    {
        ControllerMessageForUser.Static_SetMessage(StaticData.RUL ? "Невозможно подключиться к Интернету" : "Unable to connect to the internet",
            TypeMessageForUser.MessageWithIcon);
    }

    /// <summary>
    /// Does nothing when no instance exists.
    /// </summary>
    public static void Static_SetMessage(string msg, TypeMessageForUser type = TypeMessageForUser.StopGameMessage)
    {
        if (MonoSingleton<ControllerMessageForUser>.Can)
        {
            m_I.SetMessage(msg, type);
        }
    }

    public void SetMessage(string msg, TypeMessageForUser type = TypeMessageForUser.StopGameMessage)
    {
        // While a message is already shown, only a StopGameMessage may replace it; any other type
        // is dropped.
        if (UIMessagePanel.IsActive && type != TypeMessageForUser.StopGameMessage) return;

        m_LastTypeMessage = type;

        // This pause is undone by the GameController.Pause(false) call in OnClickButton.
        if (type != TypeMessageForUser.StopGameMessage) GameController.Pause(true);
        UIMessagePanel.SetParameters(msg, type);
    }

    [SerializeField]
    private string[] RusEng_AppPause;

    private void Start()
    {
        UIMessagePanel.Button.Callback += OnClickButton;

        ControllerFocusApplication.ChangeFocus += OnChangeFocus;
    }

    /// <summary>
    /// Unsubscribes from the static focus event so it does not keep calling into a destroyed
    /// object.
    /// </summary>
    protected override void Destroy()
    {
        ControllerFocusApplication.ChangeFocus -= OnChangeFocus;
    }

    private int m_JoystickState;
    private TypeMessageForUser m_LastTypeMessage;
    private void OnChangeFocus(FocusState state, int options)
    {
        if (state == FocusState.UnFocus)
        {
            if (options != 1)
            {
                SetMessage(StaticData.RUL ? RusEng_AppPause[0] : RusEng_AppPause[1]);
            }
        }
        else if (state == FocusState.Focus)
        {
            if (options != 1)
            {
                if (UIMessagePanel.IsActive && m_LastTypeMessage == TypeMessageForUser.StopGameMessage)
                {
                    UIMessagePanel.Active(false);
                }
            }
        }
    }

    /// <summary>
    /// Only a status-false click on a button other than id 0 closes the panel and unpauses.
    /// </summary>
    private void OnClickButton(int id, bool status)
    {
        if (status) return;

        if (id == 0)
        {
            return;
        }

        UIMessagePanel.Active(false);
        GameController.Pause(false);
    }
}
