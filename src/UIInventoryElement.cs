/*
 * Inventory icon element made of an icon image and a frame image.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIInventoryElement : MonoBehaviour 
{
    [SerializeField]
    private Image Icon;

    [SerializeField]
    private Image Frame;

    private RectTransform m_Rect;
    public RectTransform RectTransform
    {
        get
        {
            // Fetched on first use and cached after that.
            if (m_Rect == null) m_Rect = GetComponent<RectTransform>();
            return m_Rect;
        }
    }

    public void ActiveImages(bool state)
    {
        // Both images are switched together; the GameObject itself stays active.
        Icon.enabled = Frame.enabled = state;
    }

    public void SetSprite(Sprite sprite)
    {
        Icon.sprite = sprite;
    }
}
