/*
 * Blinks a UI Text between its colour at Awake and a second colour, then restores the first.
 * StartFlick is ignored while a blink is running, and it schedules Flick by name, so the method
 * name must match the string. With t = 2 and dlt = 0.5, the fifth call sees 2.5 > 2, so the text
 * shows B, A, B, A and ends on A.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;


public class TextFlick : MonoBehaviour
{
    Text __text;
    [Obfuscator.Attribute.DoNotRename]
    private void Flick()
    {
        counts++;
        if (counts * delta > time)
        {
            textColor = clrA;
            CancelInvoke("Flick");
            IsActive = false;
        }
        else
        {
            textColor = (textColor == clrA) ? clrB : clrA;
        }
        __text.color = textColor;
    }
    int counts;
    void Awake()
    {
        __text = GetComponent<Text>();
        if (__text != null)
        {
            textColor = __text.color;
            clrA = textColor;
        }


    }
    Color clrA;
    Color clrB;
    Color textColor;
    private bool IsActive;
    public void StartFlick(Color clr2, float t = 2f, float dlt = 0.5f)
    {
        if (!IsActive)
        {
            IsActive = true;
            clrB = clr2;
            delta = dlt;
            counts = 0;
            if (__text != null)
            {
                time = t;
                InvokeRepeating("Flick", 0, delta);
            }
        }
    }
    float delta = 0.5f, time = 2.0f;
}
