/*
 * ScrollRect that reports its drags: BeginDrag and EndDrag around a drag, and Drag with the
 * pointer's move (in pixels) at every step, so a list can snap to an element after the drag or
 * hand the move to an outer list. SetContentPosition moves the content as a drag would.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollRectEvents : ScrollRect
{
    public event Action BeginDrag;
    public event Action<Vector2> Drag;
    public event Action EndDrag;

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        if (BeginDrag != null)
            BeginDrag();
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        if (Drag != null)
            Drag(eventData.delta);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        if (EndDrag != null)
            EndDrag();
    }

    /// <summary>
    /// Поставить content в позицию (anchoredPosition) по осям, по которым список прокручивается
    /// </summary>
    public void SetContentPosition(Vector2 position)
    {
        SetContentAnchoredPosition(position);
    }
}
