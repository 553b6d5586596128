/*
 * Builds a horizontally scrolling strip of sprite slots inside a ScrollRect and keeps one slot
 * aligned with a frame. Init adds a leading separator, an invisible slot and a listed separator.
 * Each AddContent adds a slot and a separator. Final pads the end, sizes the background and
 * content, and selects a slot. Dragging resizes separators by their distance from the frame.
 * Ending a drag or releasing a button eases the content to a slot along m_MovingCurve, then
 * reports the index and Type through SelectCallback. m_CurrentElement and m_MovingCoroutine are
 * shared by these paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class UIInventoryHorizontalLayout : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_ElementTemplate;
    [SerializeField]
    private RectTransform m_SeparatorTemplate;
    [SerializeField]
    private UIPointerDownUpElements m_Buttons;
    [SerializeField]
    private ScrollRectEvents m_ScrollRect;
    [SerializeField]
    private HorizontalLayoutGroup m_Layout;
    [SerializeField]
    private RectTransform m_ContentBackground;
    [SerializeField]
    private RectTransform m_Frame;
    [SerializeField]
    private AnimationCurve m_MovingCurve;
    [SerializeField]
    private Text m_AmmoText;

    /// <summary>
    /// Holds only sprite slots; padding slots are never added, so indexes here match what
    /// AddContent returns.
    /// </summary>
    private List<UIInventoryElement> m_ContentRects = new List<UIInventoryElement>(10);
    /// <summary>
    /// Holds only listed separators. With n slots there are n+1, and slot i sits between separators
    /// i and i+1, which SetElement relies on.
    /// </summary>
    private List<RectTransform> m_SeparatorRects = new List<RectTransform>(3);
    /// <summary>
    /// Stays -1 until a selection completes.
    /// </summary>
    private int m_CurrentElement = -1;
    private Vector2 m_ElementSize;
    private Vector2 m_SeparatorSize;
    private Vector2 m_FramePosition;

    private Coroutine m_MovingCoroutine;

    public Transform ScrollRectContent
    {
        get { return m_ScrollRect.content; }
    }
    public ScrollRectEvents ScrollRect
    {
        get { return m_ScrollRect; }
    }
    public Vector2 BackgroundSize
    {
        get { return m_ContentBackground.sizeDelta; }
    }
    public int Type { get; set; }

    private bool m_IsFinaled = false;
    private bool m_IsInit = false;

    public event Action<int, int> SelectCallback;

    public int AddContent(Sprite sprite)
    {
        if (sprite == null) return -1;

        // After Final, new items go to the sibling index of the last listed separator, which keeps
        // them ahead of the trailing padding.
        int link = m_IsFinaled ? m_SeparatorRects[m_SeparatorRects.Count - 1].GetSiblingIndex() : -1;
        int ret = AddContentRect(sprite, link);
        // The separator inserted at the same index pushes the new slot one step right, giving the
        // order new separator, new slot, old last separator. The list reorder in AddSeparatorRect
        // mirrors that order.
        AddSeparatorRect(true, link);

        return ret;
    }

    public void Final(int selectedElement)
    {
        if (!m_IsFinaled)
        {
            // Adds four unlisted padding slots and separators after the real slots.
            for (int i = 0; i < 4; i++)
            {
                AddContentRect(null);
                AddSeparatorRect(false);
            }
        }

        Vector2 size = new Vector2();
        // Example: 3 slots, 4 separators, no padding, element width 100, separator width 20,
        // spacing 5. That gives 4*100 + 3*20 + 5*6 = 490.
        size.x = m_Layout.padding.left + m_Layout.padding.right + (m_ContentRects.Count + 1) * m_ElementSize.x + 3.0f * m_SeparatorSize.x + m_Layout.spacing * (m_ContentRects.Count + m_SeparatorRects.Count - 1);
        size.y = m_Layout.padding.top + m_Layout.padding.bottom + m_ElementSize.y;
        m_ContentBackground.sizeDelta = size;

        size.y = 0.0f;
        // Same numbers with frame x 50: 400 + 5*7 + 40 - 50 = 425.
        size.x = m_Layout.padding.left + m_Layout.padding.right + (m_ContentRects.Count + 1) * m_ElementSize.x + m_Layout.spacing * (m_ContentRects.Count + m_SeparatorRects.Count) + 2.0f * m_SeparatorSize.x - m_FramePosition.x;
        m_ScrollRect.content.sizeDelta = size;

        // A negative argument picks the slot nearest the current scroll. Setting m_IsFinaled
        // afterwards means a second Final skips the padding.
        SetElement(selectedElement > -1 ? selectedElement : GetNearElement());
        m_IsFinaled = true;
    }

    public void Init()
    {
        if (m_IsInit)
            return;

        m_FramePosition = m_Frame.anchoredPosition;

        m_ElementSize = m_ElementTemplate.sizeDelta;
        m_SeparatorSize = m_SeparatorTemplate.sizeDelta;
        // The separator width is forced to 20 whatever the template's size.
        m_SeparatorSize.x = 20.0f;

        AddSeparatorRect(false);
        AddContentRect(null);
        AddSeparatorRect();

        m_IsInit = true;
    }
    public void SetAmmo(string s)
    {
        m_AmmoText.text = s;
    }

    private int AddContentRect(Sprite sprite, int siblink = -1)
    {
        UIInventoryElement element = Instantiate(m_ElementTemplate).GetComponent<UIInventoryElement>();
        RectTransform rt = element.transform as RectTransform;
        // The parent is set with world position kept, so the scale is reset to one afterwards.
        rt.SetParent(m_ScrollRect.content, true);
        rt.localScale = Vector3.one;

        if (sprite == null)
            element.ActiveImages(false);
        else
        {
            element.SetSprite(sprite);

            if (siblink > -1)
                rt.SetSiblingIndex(siblink);

            m_ContentRects.Add(element);
        }

        // Returns the slot's list index, or -1 for a padding slot.
        return sprite != null ? m_ContentRects.Count - 1 : -1;
    }

    private void AddSeparatorRect(bool addInList = true, int siblink = -1)
    {
        RectTransform rt = Instantiate(m_SeparatorTemplate).GetComponent<RectTransform>();
        rt.SetParent(m_ScrollRect.content, true);

        int index = -1;
        RectTransform lastItem = null;

        if (siblink > -1)
            rt.SetSiblingIndex(siblink);

        if (addInList)
        {
            if (siblink > -1)
            {
                // Takes the last separator out so the new one lands before it, then puts it back
                // as the last entry.
                index = m_SeparatorRects.Count - 1;
                lastItem = m_SeparatorRects[index];
                m_SeparatorRects.RemoveAt(index);
            }

            m_SeparatorRects.Add(rt);

            if (siblink > -1)
                m_SeparatorRects.Add(lastItem);
        }
    }

    private void Awake()
    {
        m_ScrollRect.EndDrag += OnEndDrag;
        m_ScrollRect.Drag += OnDrag;
        m_ScrollRect.BeginDrag += OnBeginDrag;
        m_Buttons.Callback += OnClickButtons;
    }

    /// <summary>
    /// Acts only on release (state false). Id 0 moves left and id 1 moves right; any other id gives
    /// 0, which SetNextElement ignores.
    /// </summary>
    private void OnClickButtons(int id, bool state)
    {
        if (state)
            return;

        int direction = 0;
        if (id == 0)
            direction = -1;
        if (id == 1)
            direction = 1;

        SetNextElement(direction);
    }

    private void SetNextElement(int direction, bool force = false)
    {
        bool cancel = false;
        cancel = cancel || direction == 0;
        // Also cancels at either end of the list, and when there are fewer than two slots.
        cancel = cancel || (direction < 0 && m_CurrentElement == 0);
        cancel = cancel || (direction > 0 && m_CurrentElement == m_ContentRects.Count - 1);
        cancel = cancel || m_ContentRects.Count <= 1;

        if (cancel)
            return;

        // Stops a running move so two coroutines don't drive the content at once.
        if (m_MovingCoroutine != null)
        {
            StopCoroutine(m_MovingCoroutine);
            m_MovingCoroutine = null;
        }

        if (force)
            SetElement(m_CurrentElement + direction);
        else
            m_MovingCoroutine = StartCoroutine(SetElementOnCurve(m_CurrentElement + direction));
    }
    private void OnBeginDrag()
    {
        // Stops any running move so the user's drag takes over.
        if (m_MovingCoroutine != null)
        {
            StopCoroutine(m_MovingCoroutine);
            m_MovingCoroutine = null;
        }
    }
    private void OnEndDrag()
    {
        int index = GetNearElement();
        m_MovingCoroutine = StartCoroutine(SetElementOnCurve(index));
    }
    /// <summary>
    /// Collapses every listed separator and then opens the two around the slot. index must be
    /// between 0 and Count-1, because index+1 must also be a listed separator.
    /// </summary>
    private void SetElement(int index)
    {
        Vector2 size = m_SeparatorSize;
        size.x = 0.0f;

        for (int i = m_SeparatorRects.Count - 1; i >= 0; i--)
            m_SeparatorRects[i].sizeDelta = size;

        m_SeparatorRects[index].sizeDelta = m_SeparatorSize;
        m_SeparatorRects[index + 1].sizeDelta = m_SeparatorSize;

        // Waits one frame so the slot position read afterwards reflects the resized separators.
        StartCoroutine(SetElementOnNextFrame(index));
    }
    private IEnumerator SetElementOnNextFrame(int index)
    {
        yield return null;
        // Content x = frame x - slot x, which puts the slot under the frame. For example, frame 50
        // and slot 300 give -250.
        m_ScrollRect.SetContentPosition(new Vector2(m_FramePosition.x - m_ContentRects[index].RectTransform.anchoredPosition.x, m_ScrollRect.content.anchoredPosition.y));
        m_CurrentElement = index;
        if (SelectCallback != null)
            SelectCallback(m_CurrentElement, Type);
    }
    private IEnumerator SetElementOnCurve(int index)
    {
        Vector2 start = m_ScrollRect.content.anchoredPosition;
        Vector2 end = new Vector2(m_FramePosition.x - m_ContentRects[index].RectTransform.anchoredPosition.x, m_ScrollRect.content.anchoredPosition.y);

        // When the content is less than 2 pixels away, it snaps without animating.
        if (Mathf.Abs(start.x - end.x) < 2.0f)
        {
            m_MovingCoroutine = null;
            SetElement(index);
            yield break;
        }


        float timer = 0.0f;
        // The timer rises by delta/0.3 per frame: at 60 fps that is about 0.056, so the move takes
        // about 18 frames.
        float time = 0.3f;
        float ratio = 1.0f / time;
        while (timer < 1.0f)
        {
            timer += TimeManager.UnscaledDeltaTime * ratio;

            if (timer > 1.0f)
                timer = 1.0f;

            // The target is recomputed each frame because changing separator widths move the slot
            // while the content scrolls.
            end.x = m_FramePosition.x - m_ContentRects[index].RectTransform.anchoredPosition.x;

            m_ScrollRect.SetContentPosition(Vector2.Lerp(start, end, m_MovingCurve.Evaluate(timer)));

            ChangeSeparatorsWidth();
            yield return null;
        }

        m_MovingCoroutine = null;
        m_CurrentElement = index;

        if (SelectCallback != null)
            SelectCallback(m_CurrentElement, Type);
    }
    private int GetNearElement()
    {
        Vector2 content = m_ScrollRect.content.anchoredPosition;
        int index = -1;
        float min = float.PositiveInfinity;
        float f;

        // On an empty list this returns -1. It scans from the top with a strict comparison, so on
        // a tie the higher index wins.
        for (int i = m_ContentRects.Count - 1; i >= 0; i--)
        {
            f = Mathf.Abs(m_FramePosition.x - m_ContentRects[i].RectTransform.anchoredPosition.x - content.x);
            if (f < min)
            {
                min = f;
                index = i;
            }
        }

        return index;
    }

    private void OnDrag(Vector2 delta)
    {
        ChangeSeparatorsWidth();
    }
    /// <summary>
    /// A separator keeps full width within 0.67 element widths of the frame and shrinks linearly to
    /// zero over the next stretch. With element width 100: distance 67 gives the full 20, distance
    /// 108.5 gives 10, and 150 or more gives 0.
    /// </summary>
    private void ChangeSeparatorsWidth()
    {
        if (m_SeparatorRects.Count == 0)
            return;

        Vector2 content = m_ScrollRect.content.anchoredPosition;

        Vector2 size;
        float emptySize = m_ElementSize.x * 0.67f;
        float ratio = 1.5f * m_ElementSize.x - emptySize;
        float emptyPixels = 0.0f;
        float t;
        for (int i = m_SeparatorRects.Count - 1; i >= 0; i--)
        {
            emptyPixels = Mathf.Abs(m_FramePosition.x - m_SeparatorRects[i].anchoredPosition.x - content.x) - emptySize;
            if (emptyPixels < 0.0f)
                emptyPixels = 0.0f;

            t = 1.0f - Mathf.Clamp01(emptyPixels / ratio);
            size = m_SeparatorSize;

            size.x *= t;
            m_SeparatorRects[i].sizeDelta = size;
        }
    }

    /// <summary>
    /// Swaps using sums and differences with no temporary: for 3 and 5, f1 becomes 8, then f2
    /// becomes 3, then f1 becomes 5.
    /// </summary>
    private void Swap(ref float f1, ref float f2)
    {
        f1 = f1 + f2;
        f2 = f1 - f2;
        f1 = f1 - f2;
    }
    private void Swap(ref int i1, ref int i2)
    {
        i1 = i1 + i2;
        i2 = i1 - i2;
        i1 = i1 - i2;
    }
}
