/*
 * On-screen stick. MotionDir points from the stick's centre (the background's position, or the
 * point where the touch started when there is no background) to the finger, divided by the radius
 * and cut to length 1; it is zero without a touch and while Stop is set (a touch that began on the
 * attack button does not move the player). The stick image follows the finger within the radius.
 * TouchEvent, from TouchPad, reports the start and the end of a touch.
 */
using System;
using UnityEngine;

[Serializable]
public class MobileJoystick : TouchPad
{
    [SerializeField]
    private RectTransform m_Background;
    [SerializeField]
    private RectTransform m_Stick;
    [SerializeField]
    private float m_Radius = 100f;

    [NonSerialized]
    private Vector2 m_Center;
    [NonSerialized]
    private Vector2 m_Offset;
    [NonSerialized]
    private bool m_Stop;

    /// <summary>
    /// Не давать направление, пока true
    /// </summary>
    public bool Stop
    {
        get { return m_Stop; }
        set { m_Stop = value; }
    }

    public override Vector2 MotionDir
    {
        get
        {
            if (!IsTouch || m_Stop)
                return Vector2.zero;
            return m_Offset;
        }
    }

    public void Show()
    {
        SetActive(true);
    }

    public void Hide()
    {
        SetActive(false);
    }

    /// <summary>
    /// Включить или выключить джойстик вместе с его картинкой
    /// </summary>
    public override void SetActive(bool state)
    {
        base.SetActive(state);
        if (m_Background != null)
        {
            m_Background.gameObject.SetActive(state);
        }
    }

    protected override void OnStartTouch(Vector2 position)
    {
        m_Center = m_Background != null ? (Vector2)m_Background.position : position;
        SetOffset(position);
        base.OnStartTouch(position);
    }

    protected override void OnMoveTouch(Vector2 position)
    {
        base.OnMoveTouch(position);
        SetOffset(position);
    }

    protected override void OnEndTouch()
    {
        m_Offset = Vector2.zero;
        SetStick();
        base.OnEndTouch();
    }

    private void SetOffset(Vector2 position)
    {
        Vector2 offset = m_Radius > 0f ? (position - m_Center) / m_Radius : Vector2.zero;
        float length = offset.magnitude;
        m_Offset = length > 1f ? offset / length : offset;
        SetStick();
    }

    private void SetStick()
    {
        if (m_Stick != null)
        {
            m_Stick.position = m_Center + m_Offset * m_Radius;
        }
    }
}
