/*
 * Highlight for one tutorial target: SetForeground starts or stops its TutorialAnimations with the
 * chosen animation type. SetCallback and RemoveCallback add or remove click listeners on its
 * button for the tutorial's step logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialElement : MonoBehaviour
{
    [Header("TutorialElement objects:")]
    public Button SelfButton;
    public TutorialAnimations AnimatedComponent;
    public SelectElementByClick ButtonElement;

    /// <summary>
    /// Missing references are looked up on the same object, and the element starts with its
    /// animation stopped.
    /// </summary>
    void Awake()
    {
        if (!SelfButton)
        {
            SelfButton = GetComponent<Button>();
        }
        if (!ButtonElement)
        {
            ButtonElement = GetComponent<SelectElementByClick>();
        }
        if (!AnimatedComponent)
        {
            AnimatedComponent = GetComponent<TutorialAnimations>();
        }
        SetForeground(false, AnimationsInCanvas.TypeAnimation.SwipeImage);
    }

    public void SetForeground(bool active, AnimationsInCanvas.TypeAnimation typeAnimation = AnimationsInCanvas.TypeAnimation.SwipeImage)
    {
        if (AnimatedComponent)
        {
            if(active)
            {
                // Both intervals are set to half a second whenever a highlight starts, overwriting
                // values set elsewhere.
                AnimatedComponent.SpeedPlayAnim = AnimatedComponent.SpeedBetweenAnim = 0.5f;
                AnimatedComponent.TA = typeAnimation;
                if (!AnimatedComponent.enabled) 
                {
					AnimatedComponent.enabled = true;
                }
				// With PlayOnEnable set, PlayAnim isn't called here.
				if (AnimatedComponent.PlayOnEnable == false) 
                {
					AnimatedComponent.PlayAnim();
				}
            }
            else
            {
                AnimatedComponent.StopAnim();
            }
        }
    }

    public void SetCallback(UnityEngine.Events.UnityAction action)
    {
        if (!SelfButton)
            SelfButton = GetComponent<Button>();

        if (SelfButton)
        {
            SelfButton.onClick.AddListener(action);
        }
    }

    public void RemoveCallback(UnityEngine.Events.UnityAction action)
    {
        if (SelfButton)
        {
            // Removal matches by delegate, so passing the same method of the same object that was
            // added removes it.
            SelfButton.onClick.RemoveListener(action);
        }
    }
}
