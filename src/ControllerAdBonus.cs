/*
 * Keeps one reusable ad-dialog parameter set and routes its answer to the callback given in
 * SetBonus: true on accept, false on cancel. Awake publishes the instance and Start builds the
 * parameters, so a SetBonus call before Start would find adParams null.
 */
using UnityEngine;
using UserMessages;

public class ControllerAdBonus : MonoBehaviour
{
    public static ControllerAdBonus I;

    private void Awake()
    {
        I = this;
    }

    private System.Action<bool> local_callBack;
    private UserDialogMessageParams adParams;

    private void Start()
    {
        adParams = new UserDialogMessageParams()
        {
            UIParams = new UserMessageUIParams()
            {
                IsADS = true,
                acceptSprite = SpriteData.I.AdVideoWatch,

                accept = StaticData.RUL ? "Да" : "Yes",
                cancel = StaticData.RUL ? "Нет" : "No",

                isAccept = true,
            },
            OnAccept = OnTakeBonus,
            OnCancel = OnClosePanelBonus
        };

        adParams.UIParams.TypeCancel = TypeSpriteButton.Red;
    }

    /// <summary>
    /// Only updates the dialog's text, sprite and callback; it does not show anything. Each call
    /// replaces the previous callback.
    /// </summary>
    public void SetBonus(string text, Sprite sprite, System.Action<bool> callback)
    {
        adParams.UIParams.mainSprite = sprite;
        adParams.UIParams.main = text;

        local_callBack = callback;
    }

    private void OnTakeBonus()
    {
        // A null callback means the answer is silently dropped.
        if (local_callBack != null) local_callBack(true);
    }

    private void OnClosePanelBonus()
    {
        if (local_callBack != null) local_callBack(false);
    }
}
