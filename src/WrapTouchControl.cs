/*
 * Component that holds one touch control (TouchControl is a plain serialized class), hands it the
 * pointer events of its own rect, updates it once a frame and ends its touch when disabled.
 * GetTouchControl<T> gives the control as the type the caller needs (null if it is another kind).
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class WrapTouchControl : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    protected abstract TouchControl TouchControl { get; }

    public T GetTouchControl<T>() where T : TouchControl
    {
        return TouchControl as T;
    }

    /// <summary>
    /// Включить или выключить контрол вместе с объектом
    /// </summary>
    public void Active(bool state)
    {
        TouchControl.SetActive(state);
        gameObject.SetActive(state);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        TouchControl.OnPointerDown(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        TouchControl.OnDrag(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        TouchControl.OnPointerUp(eventData);
    }

    private void Update()
    {
        TouchControl.ManualUpdate();
    }

    private void OnDisable()
    {
        TouchControl.EndTouch();
    }
}
