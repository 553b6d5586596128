/*
 * Bonus offer panel: ShowPanel fills the text and image and opens it, and a yes or no button
 * answer closes it and raises TakeBonusEvent with true or false.
 */
using UnityEngine;
using UnityEngine.UI;

public class TakeBonusPanel : IPanelElementUI
{
    [Header("UI")]
    public Text PanelText;
    public Image BonusImage;
    public UIPointerDownUpElements Buttons;
    public GameObject PanelObject;

    public event UnityEngine.Events.UnityAction<bool> TakeBonusEvent;

    void Awake()
    {
        Buttons.Callback += OnClickButtons;
    }

    void OnClickButtons(int id, bool status)
    {
        // Only the false notification acts; ids other than yes and no are ignored.
        if (status)
            return;

        switch (id)
        {
            case (int)UIButtonType.YesButton:
                TakeBonus(true);
                break;
            case (int)UIButtonType.NoButton:
                TakeBonus(false);
                break;
        }
    }

    public void ShowPanel(string bonusText, Sprite bonusSprite, UnityEngine.Events.UnityAction callback = null)
    {

        PanelText.text = bonusText;
        if (BonusImage) 
        {
            // A null sprite hides the image instead of showing an empty one.
            BonusImage.enabled = bonusSprite != null;
            BonusImage.sprite = bonusSprite;
        }

        if ((PanelObject.activeSelf == false))
            Active(true);
    }

    void TakeBonus(bool status)
    {
        // Closing comes before the event, so listeners see the panel already inactive.
        Active(false);
        if(TakeBonusEvent != null)
            TakeBonusEvent(status);
    }
}
