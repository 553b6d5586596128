/*
 * Base of the on-screen touch controls (look pad, joysticks). A control follows one finger: the
 * pointer that presses it first, until that pointer is released. Pointer events reach it through
 * the component it lives in (WrapTouchControl) or through the TouchArea it is linked to. While
 * switched off (SetActive(false)) it takes no touches, and switching it off ends a touch in progress.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

[Serializable]
public abstract class TouchControl
{
    [NonSerialized]
    private bool m_IsTouch;
    [NonSerialized]
    private int m_PointerId;
    [NonSerialized]
    private bool m_IsOff;

    /// <summary>
    /// Палец на контроле
    /// </summary>
    public bool IsTouch
    {
        get { return m_IsTouch; }
    }

    /// <summary>
    /// Направление ввода
    /// </summary>
    public abstract Vector2 MotionDir { get; }

    public virtual void SetActive(bool state)
    {
        m_IsOff = !state;
        if (!state)
        {
            EndTouch();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (m_IsTouch || m_IsOff)
            return;

        m_IsTouch = true;
        m_PointerId = eventData.pointerId;
        OnStartTouch(eventData.position);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!m_IsTouch || eventData.pointerId != m_PointerId)
            return;

        OnMoveTouch(eventData.position);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!m_IsTouch || eventData.pointerId != m_PointerId)
            return;

        EndTouch();
    }

    /// <summary>
    /// Закончить касание (палец отпущен или контрол пропал)
    /// </summary>
    public void EndTouch()
    {
        if (!m_IsTouch)
            return;

        m_IsTouch = false;
        OnEndTouch();
    }

    /// <summary>
    /// Раз в кадр, до чтения MotionDir
    /// </summary>
    public virtual void ManualUpdate()
    {
    }

    protected abstract void OnStartTouch(Vector2 position);
    protected abstract void OnMoveTouch(Vector2 position);
    protected abstract void OnEndTouch();
}
