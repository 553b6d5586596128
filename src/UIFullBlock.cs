/*
 * Shows or hides an Image on this object, found lazily and cached, through both an instance
 * property and a static property.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFullBlock : MonoSingleton<UIFullBlock>
{
    private Image m_Img;

    private Image Img
    {
        get
        {
            if (m_Img == null)
                m_Img = GetComponent<Image>();
            return m_Img;
        }
    }

    public static bool Static_IsActive
    {
        get
        {
            // Reads false and ignores writes when Can is false; IsActive likewise reads false when
            // there is no Image.
            return Can && m_I.IsActive;
        }
        set
        {
            if (Can)
                m_I.IsActive = value;
        }
    }

    public bool IsActive
    {
        get { return Img != null && Img.enabled; }
        set { Active(value); }
    }

    public void Active(bool state)
    {
        if (Img != null)
            Img.enabled = state;
    }
}
