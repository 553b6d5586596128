/*
 * Wraps the sniper zoom slider and its text: slider moves are written to the text with one decimal
 * and passed on through Change, while SetSliderValue and SetMultiplierZoom let other code drive
 * both.
 */
using UnityEngine;
using UnityEngine.UI;

public class SniperRifleUI : MonoBehaviour
{
    [Header("UI:")]
    public Slider ZoomRifleSlider;
    public Text ZoomText;
    float prevValue = 0;

    public event System.Action<float> Change;
    void Awake()
    {
        ZoomRifleSlider.onValueChanged.AddListener(SliderUpdate);
        if (ZoomText != null)
        {
            ZoomText.text = "1.0";
        }
    }

    public void Active(bool state)
    {
        gameObject.SetActive(state);
    }

    public void SetMultiplierZoom(float zoom)
    {
        // Formats with one decimal, e.g. 2 shows as 2.0.
        ZoomText.text = zoom.ToString("0.0");
    }

    public void SetSliderValue(float value)
    {
        ZoomRifleSlider.value = value;
    }

    void SliderUpdate(float value)
    {
        SetMultiplierZoom(value);
        // Change has no subscriber by default, hence the null check.
        if (Change != null)
        {
            Change(value);
        }
    }
}
