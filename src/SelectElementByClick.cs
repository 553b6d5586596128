/*
 * A button that swaps to ClickedSprite when clicked and back to DefaultSprite on request; without
 * ClickedSprite, SetForeground changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectElementByClick : MonoBehaviour {

	public Button SelfButton;
	public Sprite ClickedSprite;
	public Sprite DefaultSprite;

    public event UnityEngine.Events.UnityAction<SelectElementByClick> ActivateEvent;

	void Awake()
	{
		if(!SelfButton)
		{
			SelfButton = GetComponent<Button>();
		}

		if(SelfButton)
		{
            if (!DefaultSprite) 
            {
                // Unless set, the default sprite is whatever the button shows at Awake.
                DefaultSprite = SelfButton.image.sprite;
            }
			SetForeground(false);
			SelfButton.onClick.AddListener(ActivateForeground);
		}
	}

	void ActivateForeground()
	{
        // The event goes first so a group listener can reset every element, and then this one is
        // highlighted last.
        if (ActivateEvent != null)
            ActivateEvent(this);
		SetForeground(true);
	}

	public void SetForeground(bool active)
	{
		if(SelfButton && ClickedSprite)
		{
			if(active)
			{
				SelfButton.image.sprite = ClickedSprite;
			}
			else
			{
				SelfButton.image.sprite = DefaultSprite;
			}
		}
	}

}
