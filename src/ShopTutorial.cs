/*
 * Walks the player through a series of button presses, treating Steps as a queue whose first entry
 * is the current step. StartTutorial subscribes to that step's button, masks the screen around it
 * through UIRestrictedArea, and can show a flickering border sprite over it. OnClick counts
 * releases of the expected button; once enough arrive, it drops the step and calls StartTutorial
 * again for the next one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopTutorial : MonoBehaviour
{

    [SerializeField]
    private float flickSpeed = 0.5f;

    [SerializeField]
    List<ButtonAndClick> Steps;


    [ContextMenu("StartTutor")]
    public void StartTutorial(bool copy = false)
    {
        if (copy)
        {
            isCopy = true;
        }

        // An empty list ends the tutorial; a copy destroys its own GameObject, while the original
        // stays in place.
        if (Steps.Count == 0)
        {
            if (isCopy)
            {
                Destroy(gameObject);
            }
            return;
        }

        Steps[0].Button.Callback += OnClick;

        if (Steps[0].AddRestrictedRect != null)
        {
            UIRestrictedArea.I.SetTutorialRect(Steps[0].AddRestrictedRect);
        }
        else
        {
            UIRestrictedArea.I.SetTutorialRect(Steps[0].ButtonRect);
        }

        if (Steps[0].BorderSprite != null)
        {
            // A single frame object is created on first use and reparented to each later step's
            // button.
            if (frameGO == null)
            {
                frameGO = new GameObject();
                rtf = frameGO.AddComponent<RectTransform>();
                img = frameGO.AddComponent<Image>();
            }
            else
            {
                frameGO.SetActive(true);
            }
            frameGO.transform.SetParent(Steps[0].ButtonRect.transform, false);
            // Anchors spanning 0 to 1 stretch the frame over the whole button, starting fully
            // transparent.
            rtf.anchorMin = new Vector2(0, 0);
            rtf.anchorMax = new Vector2(1, 1);
            img.sprite = Steps[0].BorderSprite;
            img.color = new Color(1, 1, 1, 0);
            img.raycastTarget = false;
            crtn = StartCoroutine(Flicking(img, rtf));
        }
    }

    private IEnumerator Flicking(Image _img, RectTransform _rtf)
    {
        Color clr = _img.color;
        for (int i = 0; i < 1; i++)
        {
            yield return null;
        }
        // A positive Offset insets the frame by that amount on every side; a negative one grows it
        // past the button.
        _rtf.offsetMax = new Vector2(-Steps[0].Offset, -Steps[0].Offset);
        _rtf.offsetMin = new Vector2(Steps[0].Offset, Steps[0].Offset);
        float timer = 0;
        float sign = 1;
        while (true)
        {
            // Alpha ping-pongs between 0 and 1 in unscaled time; with a flickSpeed of 0.5, one
            // fade takes 2 s and a full cycle 4 s.
            timer += TimeManager.UnscaledDeltaTime * sign * flickSpeed;
            if (timer > 1)
            {
                timer = 1;
                sign = -1;
            }
            if (timer < 0)
            {
                timer = 0;
                sign = 1;
            }
            clr.a = timer;
            _img.color = clr;
            yield return null;
        }
    }   

    void OnClick(int id, bool state)
    {
        // Only releases (state false) of the current step's ButtonNumber count.
        if (id == Steps[0].ButtonNumber && state == false)
        {
            Steps[0].Clicks--;
            if (Steps[0].Clicks <= 0)
            {
                UIRestrictedArea.I.OffTutorialRect();
                Steps[0].Button.Callback -= OnClick;
                Steps.RemoveAt(0);
                if (crtn != null)
                {
                    StopCoroutine(crtn);
                    crtn = null;
                    frameGO.SetActive(false);
                }
                // isCopy stays set from the first call, so a copy still destroys itself after the
                // last step.
                StartTutorial();
            }
        }
    }

    [System.Serializable]
    public class ButtonAndClick
    {
        public string Name;
        public UIPointerDownUpElements Button;
        public int ButtonNumber;
        public RectTransform ButtonRect;
        public RectTransform AddRestrictedRect;
        public int Clicks;
        public Sprite BorderSprite;
        public float Offset;
    }

    Coroutine crtn;
    GameObject frameGO;
    RectTransform rtf;
    Image img;
    bool isCopy;
}
