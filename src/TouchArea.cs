/*
 * Part of the screen that feeds its touches to one touch control (the look pad links itself with
 * TouchPad.ChangeTouchArea). The character and vehicle panels each have their own area, so the
 * look pad takes touches only where the shown panel leaves room. An area that goes away ends the
 * touch it was feeding.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchArea : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    private TouchControl m_Control;

    /// <summary>
    /// Контрол, которому идут касания этой области (null - никому)
    /// </summary>
    public void SetControl(TouchControl control)
    {
        m_Control = control;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (m_Control != null)
            m_Control.OnPointerDown(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (m_Control != null)
            m_Control.OnDrag(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (m_Control != null)
            m_Control.OnPointerUp(eventData);
    }

    private void OnDisable()
    {
        if (m_Control != null)
            m_Control.EndTouch();
    }
}
