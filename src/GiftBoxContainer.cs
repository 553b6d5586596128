/*
 * A pooled gift box that can be placed, scaled, opened and hidden. Its key pairs a fixed ID of 1
 * with the serialized subtype, and the controller uses that key both to match prefab nodes and to
 * pick a pool bucket. The box reports itself as targetable without a health bar so taps can find
 * it through ITargetable.
 */
using System;
using UnityEngine;

public class GiftBoxContainer : AbstractGiftContainer, ITargetable
{
    private static readonly int m_TriggerOpen = Animator.StringToHash("Open");
    private static readonly int m_TriggerReset = Animator.StringToHash("Reset");

    #region ITargetable
    TargetableOptions ITargetable.TargetOptions
    {
        get
        {
            return TargetableOptions.TargetableWitoutHPBar;
        }

        set
        {
            
        }
    }
    #endregion

    [SerializeField]
    private int m_Type;
    public Transform Box;
    public Transform Ribbon;
    public Animator Animator;
    public Collider Collider;

    /// <summary>
    /// The setter keeps only OtherID. ID always reads back as 1.
    /// </summary>
    public override Keys Type
    {
        get
        {
            return new Keys { ID = 1, OtherID = m_Type };
        }

        set
        {
            m_Type = value.OtherID;
        }
    }

    public override void SetDefault()
    {
        Collider.enabled = true;
        Animator.SetTrigger(m_TriggerReset);
    }

    public void SetStation(Vector3 pos, Quaternion rot)
    {
        var t = transform;
        t.position = pos;
        t.rotation = rot;
    }

    /// <summary>
    /// Turning off the collider stops later tap raycasts from hitting an opened box. SetDefault
    /// turns it back on.
    /// </summary>
    public override void Open()
    {
        Animator.SetTrigger(m_TriggerOpen);
        var state = Animator.GetNextAnimatorStateInfo(0);
        Collider.enabled = false;
    }

    public override void SetActive(bool state)
    {
        gameObject.SetActive(state);
    }

    public override void Remove()
    {
        SetActive(false);
    }
    /// <summary>
    /// The box gets a uniform scale from the larger horizontal side, clamped so that under 1
    /// becomes 2 and over 3 becomes 3. The ribbon is squashed along the longer horizontal axis.
    /// Example: size (4, 1, 2) gives a box scale of 3 and a ratio of 4 / 2 = 2, so the ribbon
    /// becomes (0.5, 2 / 1 = 2, 1).
    /// </summary>
    public void SetSize(Vector3 size)
    {
        float maxValueSize = Math.Max(size.x, size.z);

        if(maxValueSize < 1)
        {
            maxValueSize = 2;
        }

        if(maxValueSize > 3)
        {
            maxValueSize = 3;
        }

        Box.localScale = new Vector3(maxValueSize, maxValueSize, maxValueSize);
        float min = Mathf.Abs(Math.Min(size.x, size.z));
        float temp = min <= 0.00001f ? 0f:Math.Max(size.x, size.z) / min;
        Vector3 localScale = Vector3.one;
        if(temp > 0.00001f)
        {
            localScale.x = size.x > size.z ? localScale.x / temp : 1;
            localScale.z = size.z > size.x ? localScale.z / temp : 1;
            localScale.y = (size.x <= size.z ? size.x : size.z) / size.y;
        }
        Ribbon.localScale = localScale;
    }
}
