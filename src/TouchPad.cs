/*
 * Look pad: MotionDir is how far the finger moved since the last frame, in pixels times the
 * sensitivity, and zero while the finger rests or is lifted. ManualUpdate (once a frame, from the
 * wrapper) takes that step. TouchEvent reports the start of a touch (with the point where it
 * started) and its end. The pad takes its touches from the TouchArea it is linked to by
 * ChangeTouchArea; changing the area ends a touch in progress.
 */
using System;
using UnityEngine;

[Serializable]
public class TouchPad : TouchControl
{
    public struct Args
    {
        /// <summary>Касание началось</summary>
        public bool IsStart;
        /// <summary>Касание закончилось</summary>
        public bool IsEnd;
        /// <summary>Точка экрана, где касание началось</summary>
        public Vector2 StartPoint;
    }

    public event Action<Args> TouchEvent;

    [SerializeField]
    private float m_SensitivityX = 0.1f;
    [SerializeField]
    private float m_SensitivityY = 0.1f;

    [NonSerialized]
    private Vector2 m_StartPoint;
    [NonSerialized]
    private Vector2 m_Position;
    [NonSerialized]
    private Vector2 m_PrevPosition;
    [NonSerialized]
    private Vector2 m_MotionDir;
    [NonSerialized]
    private TouchArea m_Area;

    public float SensitivityX
    {
        get { return m_SensitivityX; }
        set { m_SensitivityX = value; }
    }

    public float SensitivityY
    {
        get { return m_SensitivityY; }
        set { m_SensitivityY = value; }
    }

    public override Vector2 MotionDir
    {
        get { return m_MotionDir; }
    }

    /// <summary>
    /// Брать касания из другой области экрана
    /// </summary>
    public void ChangeTouchArea(TouchArea area)
    {
        if (m_Area == area)
            return;

        EndTouch();
        if (m_Area != null)
        {
            m_Area.SetControl(null);
        }
        m_Area = area;
        if (m_Area != null)
        {
            m_Area.SetControl(this);
        }
    }

    public override void ManualUpdate()
    {
        if (!IsTouch)
        {
            m_MotionDir = Vector2.zero;
            return;
        }

        Vector2 delta = m_Position - m_PrevPosition;
        m_PrevPosition = m_Position;
        m_MotionDir = new Vector2(delta.x * m_SensitivityX, delta.y * m_SensitivityY);
    }

    protected override void OnStartTouch(Vector2 position)
    {
        m_StartPoint = position;
        m_Position = position;
        m_PrevPosition = position;
        m_MotionDir = Vector2.zero;
        CallTouchEvent(true, false);
    }

    protected override void OnMoveTouch(Vector2 position)
    {
        m_Position = position;
    }

    protected override void OnEndTouch()
    {
        m_MotionDir = Vector2.zero;
        CallTouchEvent(false, true);
    }

    private void CallTouchEvent(bool isStart, bool isEnd)
    {
        if (TouchEvent != null)
        {
            TouchEvent(new Args() { IsStart = isStart, IsEnd = isEnd, StartPoint = m_StartPoint });
        }
    }
}
