/*
 * Spreads a four-piece crosshair apart to show aim dispersion. Set takes a 0..1 value, scales it
 * by m_MaxOffset, and moves every piece from its cached rest position along one direction chosen
 * in the inspector, so repeated calls do not add up. The pieces and their rest positions are read
 * on the first Set rather than in Awake.
 */
using System;
using UnityEngine;

public class UIAimScaling : MonoBehaviour
{
    private enum TypeDirection
    {
        Left,
        Down,
        Right,
        Up
    }

    private RectTransform m_Left;
    private RectTransform m_Down;
    private RectTransform m_Right;
    private RectTransform m_Up;

    [SerializeField]
    private float m_MaxOffset;
    [SerializeField]
    private TypeDirection m_DirectionOffset;
    /// <summary>
    /// Chosen once in InitDir, so changing m_DirectionOffset after the first Set has no effect.
    /// </summary>
    private Action<float> m_ActionForDir;

    private bool m_IsInit; // Точечная инициализация, поскольку скрипт может быть отключен изначально

    private Vector3 m_LeftPos;
    private Vector3 m_DownPos;
    private Vector3 m_RightPos;
    private Vector3 m_UpPos;

    public void Set(float value) // принимает 0f..1f значения
    {
        Init();
        // Out-of-range input is clamped: with m_MaxOffset 20, 0.5 gives 10 and 1.7 gives 20.
        value = Mathf.Clamp(value, 0, 1)*m_MaxOffset;
        m_ActionForDir(value);
    }

    /// <summary>
    /// UIAimPanel uses this to show one of its two aims.
    /// </summary>
    public void SetActive(bool state)
    {
        gameObject.SetActive(state);
    }

    private void Init()
    {
        if (m_IsInit)
            return;
        // Pieces are taken by child index (0 left, 1 down, 2 right, 3 up), and each one must be a
        // RectTransform.
        Transform myTransform = transform;
        m_Left = myTransform.GetChild(0) as RectTransform;
        m_Down = myTransform.GetChild(1) as RectTransform;
        m_Right = myTransform.GetChild(2) as RectTransform;
        m_Up = myTransform.GetChild(3) as RectTransform;
        // Rest positions are captured at first use; every later Set offsets from them.
        m_LeftPos = m_Left.localPosition;
        m_DownPos = m_Down.localPosition;
        m_RightPos = m_Right.localPosition;
        m_UpPos = m_Up.localPosition;
        InitDir();
        m_IsInit = true;
    }

    private void InitDir()
    {
        switch (m_DirectionOffset)
        {
            case TypeDirection.Left :
                m_ActionForDir = LeftDir;
                break;
            case TypeDirection.Down:
                m_ActionForDir = DownDir;
                break;
            case TypeDirection.Right:
                m_ActionForDir = RightDir;
                break;
            case TypeDirection.Up:
                m_ActionForDir = UpDir;
                break;
        }
    }

    /// <summary>
    /// All four pieces move the same way, back along each piece's own right vector; RightDir adds
    /// that vector instead, and DownDir and UpDir do the same with the up vector.
    /// </summary>
    private void LeftDir(float value)
    {
        m_Left.localPosition = m_LeftPos - m_Left.right*value;
        m_Down.localPosition = m_DownPos - m_Down.right*value;
        m_Right.localPosition = m_RightPos - m_Right.right*value;
        m_Up.localPosition = m_UpPos - m_Up.right*value;
    }

    private void DownDir(float value)
    {
        m_Left.localPosition = m_LeftPos - m_Left.up*value;
        m_Down.localPosition = m_DownPos - m_Down.up*value;
        m_Right.localPosition = m_RightPos - m_Right.up*value;
        m_Up.localPosition = m_UpPos - m_Up.up*value;
    }

    private void RightDir(float value)
    {
        m_Left.localPosition = m_LeftPos + m_Left.right*value;
        m_Down.localPosition = m_DownPos + m_Down.right*value;
        m_Right.localPosition = m_RightPos + m_Right.right*value;
        m_Up.localPosition = m_UpPos + m_Up.right*value;
    }

    private void UpDir(float value)
    {
        m_Left.localPosition = m_LeftPos + m_Left.up * value;
        m_Down.localPosition = m_DownPos + m_Down.up * value;
        m_Right.localPosition = m_RightPos + m_Right.up * value;
        m_Up.localPosition = m_UpPos + m_Up.up * value;
    }
}
