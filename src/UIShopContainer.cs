/*
 * Category tab button whose look switches by sprite, color or both, according to the
 * TypeSwitchImage passed to Init. Init stores that styling and resets the label and lock, so it
 * must run before Set or SetActiveSprite, which read the stored values. Set shows the category as
 * unselected, locked or not.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopContainer : MonoBehaviour
{
    
    public Image Button;
    public Text Name;
    public Image Lock;

    TypeSwitchImage switchImg;
    Sprite active;
    Sprite deactive;
    Color activeColor;
    Color deactiveColor;

    public void Init(TypeSwitchImage switchImg, Sprite active, Sprite deactive, Color activeColor, Color deactiveColor)
    {
        this.switchImg = switchImg;
        this.active = active;
        this.deactive = deactive;
        this.activeColor = activeColor;
        this.deactiveColor = deactiveColor;

        Lock.enabled = false;
        Name.text = string.Empty;
        // The deactive sprite is assigned whatever the switch type, so every tab starts
        // unselected.
        Button.sprite = deactive;
    }

    public void Active(bool status)
    {
        if (gameObject.activeSelf != status)
            gameObject.SetActive(status);
    }

    public void SetActiveSprite(bool state)
    {
        // With the Sprite type only the sprite changes, with Color only the color, and with
        // SpriteAndColor both.
        if (switchImg == TypeSwitchImage.Sprite || switchImg == TypeSwitchImage.SpriteAndColor)
            Button.sprite = state ? active : deactive;

        if (switchImg == TypeSwitchImage.Color || switchImg == TypeSwitchImage.SpriteAndColor)
            Button.color = state ? activeColor : deactiveColor;
    }


    public void Set(DataCategory data)
    {
        if (switchImg == TypeSwitchImage.Sprite || switchImg == TypeSwitchImage.SpriteAndColor)
            Button.sprite = deactive;

        if (switchImg == TypeSwitchImage.Color || switchImg == TypeSwitchImage.SpriteAndColor)
            Button.color = deactiveColor;

        // An unavailable category stops receiving raycasts, so it cannot be clicked, and shows the
        // lock icon.
        Button.raycastTarget = data.Available;
        Lock.enabled = !data.Available;
        Name.text = data.Name;

        Active(true);
    }
}
