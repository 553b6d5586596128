/*
 * Shows a hint text. Switching the object on or off through Active raises Activity with true or
 * false from OnEnable and OnDisable, so listeners learn when the hint appears or hides.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HintPanel : MonoBehaviour
{
    public event Action<bool> Activity;

    [SerializeField] private Text HintText;
    [SerializeField] private Sprite acceptSprite;
    [SerializeField] private Sprite cancelSprite;


    public void Active(bool status)
    {
        gameObject.SetActive(status);
    }

    public void SetText(string text)
    {
        if (HintText != null)
            HintText.text = text;
    }

    void OnEnable()
    {
        if(Activity != null)
            Activity(true);
    }

    void OnDisable()
    {
        if (Activity != null)
            Activity(false);
    }
}
