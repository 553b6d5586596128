/*
 * One weapon-category button: it forwards Unity button clicks as ClickEvent with itself as the
 * argument, and lets callers set its label and highlight image, make it clickable, and dim it.
 */
using UnityEngine;
using System;

using UnityEngine.UI;

public class UIButtonChooseWeapon : MonoBehaviour {

    public WeaponsSubTypes TypeButton;

    public Text Label;
    public Image ChooseImage;
    public Image[] Images;

    /// <summary>
    /// The getter is true when the object is inactive, and setting it to true deactivates the object.
    /// </summary>
    public bool FullDisable { set { gameObject.SetActive(!value); } get { return !gameObject.activeSelf; } }

    public event Action<UIButtonChooseWeapon> ClickEvent;

    void Awake()
    {
        Button buttonChoose = GetComponentInChildren<Button>();

        if (buttonChoose != null)
        {
            buttonChoose.onClick.AddListener(SimulateClick);
        }
    }

    public void ActiveClickable(bool state)
    {
        // Clickability comes from whether the highlight image receives raycasts.
        ChooseImage.raycastTarget = state;
    }

    void SimulateClick()
    {
        if (ClickEvent != null)
            ClickEvent(this);
    }

    public void SetImage(bool state)
    {
        ChooseImage.enabled = state;
    }

    public void Set(bool isLabel, bool isImage, string str)
    {
        SetImage(isImage);

        // The label is optional, and its text is only written when it is shown.
        if (Label)
        {
            Label.enabled = isLabel;

            if(isLabel) Label.text = str;
        }
    }

    public void Active(bool status)
    {
        gameObject.SetActive(status);
    }

    public void AlphaActive(bool status)
    {
        // Inactive buttons keep their colours but drop to half opacity.
        float _a = status ? 1 : 0.5f;

        for (int i = 0; i < Images.Length; i++)
        {
            Color c = Images[i].color;
            c.a = _a;
            Images[i].color = c;
        }
    }
}
