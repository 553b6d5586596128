/*
 * Turns Unity lifecycle callbacks into an integer status. FreeMonoBehaviourTemplate forwards
 * Awake, Start, OnEnable and OnDisable to overridable hooks. ActivityTemplate maps them to status
 * 1 (started or re-enabled) or 0 (disabled) and broadcasts each change through SetStatus.
 */
using System;
using UnityEngine;

public class ActiveEventArgs : EventArgs
{
    public int Status;
}

public abstract class ActivityTemplate : FreeMonoBehaviourTemplate
{
    /// <summary>
    /// Stays -1 until the first SetStatus call.
    /// </summary>
    protected int m_Status = -1;
        
    public event ActiveEventHandler Activity;
        
    /// <summary>
    /// One args instance is reused for every event, so handlers must read Status at once; the next
    /// SetStatus call overwrites it.
    /// </summary>
    private ActiveEventArgs args = new ActiveEventArgs();

    protected override void InitStart()
    {
        SetStatus(1);
    }

    protected override void SetDisable()
    {
        SetStatus(0);
    }

    protected override void SetEnable()
    {
        SetStatus(1);
    }

    protected virtual void OnInnerActivity(int status)
    {
        // empty
    }
    
    public void SetStatus(int status)
    {
        m_Status = status;
            
        // The subclass hook runs before outside subscribers are notified.
        OnInnerActivity(status);

        args.Status = status;
        if (Activity != null)
        {
            Activity(this, args);
        }
    }
}

public abstract class FreeMonoBehaviourTemplate : MonoBehaviour
{
    private bool isInit;
        
    protected virtual void InitAwake()
    {
        // empty
    }

    protected virtual void InitStart()
    {
        // empty
    }

    protected virtual void SetEnable()
    {
        // empty
    }

    protected virtual void SetDisable()
    {
        // empty
    }
        
    private void Awake()
    {
        InitAwake();
    }

    private void OnEnable()
    {
        // The first OnEnable comes before Start, so it is skipped here; InitStart reports status 1
        // for that case instead.
        if (isInit)
        {
            SetEnable();
        }
    }

    private void Start()
    {
        InitStart();
        isInit = true;
    }

    private void OnDisable()
    {
        SetDisable();
    }
}
