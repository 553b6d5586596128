/*
 * Base of the objects that subscribe one part to another's events. Bind(state) takes one of the
 * instance commands BIND, UNBIND, LOCK and UNLOCK (UNBIND = 0 and BIND = 1, as in BindState;
 * UNDEF = -1 means "no state" and does nothing).
 * BIND runs the subscription only when not bound yet and UNBIND only when bound, so a repeated
 * command does nothing (SetCharacter in CharacterEventsMediator unbinds before it ever bound).
 * Subclasses override either InnerBind()/InnerUnBind() or InnerBind(int state), which by default
 * calls one of the former; IsBind/IsUnBind already show the new state when they run.
 * LOCK/UNLOCK only switch IsLock: the binding stays, and subclasses read IsLock to ignore events.
 */
using UnityEngine;

public abstract class BindBase : IBind
{
    /// <summary>
    /// Состояние не задано (-1, как по умолчанию в CharacterEventsMediator.Add); Bind его игнорирует
    /// </summary>
    public int UNDEF { get { return -1; } }
    public int UNBIND { get { return (int)BindState.REMOVE; } }
    public int BIND { get { return (int)BindState.ADD; } }
    public int LOCK { get { return 2; } }
    public int UNLOCK { get { return 3; } }

    private bool m_IsBind;
    private bool m_IsLock;

    /// <summary>
    /// Привязка выполнена
    /// </summary>
    protected bool IsBind { get { return m_IsBind; } }

    /// <summary>
    /// Привязки нет (исходное состояние)
    /// </summary>
    protected bool IsUnBind { get { return !m_IsBind; } }

    /// <summary>
    /// Привязка заблокирована (LOCK), до UNLOCK
    /// </summary>
    protected bool IsLock { get { return m_IsLock; } }

    public void Bind(int state)
    {
        if (state == BIND)
        {
            if (m_IsBind) return;
            m_IsBind = true;
            InnerBind(state);
        }
        else if (state == UNBIND)
        {
            if (!m_IsBind) return;
            m_IsBind = false;
            InnerBind(state);
        }
        else if (state == LOCK)
        {
            if (m_IsLock) return;
            m_IsLock = true;
            InnerLock();
        }
        else if (state == UNLOCK)
        {
            if (!m_IsLock) return;
            m_IsLock = false;
            InnerUnLock();
        }
        else if (state != UNDEF)
        {
            Debug.LogWarning(GetType().Name + ": unknown bind state " + state);
        }
    }

    /// <summary>
    /// Called with BIND or UNBIND after the state has changed.
    /// </summary>
    protected virtual void InnerBind(int state)
    {
        if (state == BIND)
            InnerBind();
        else if (state == UNBIND)
            InnerUnBind();
    }

    protected virtual void InnerBind() { }

    protected virtual void InnerUnBind() { }

    protected virtual void InnerLock() { }

    protected virtual void InnerUnLock() { }

    /// <summary>
    /// True when the object is null (or a destroyed Unity object); logs a warning then.
    /// </summary>
    protected bool WarningCheckIsNull(object obj)
    {
        if (!IsNull(obj)) return false;
        Debug.LogWarning(GetType().Name + ": reference is null");
        return true;
    }

    /// <summary>
    /// True when the object is null (or a destroyed Unity object); logs an error then.
    /// </summary>
    protected bool ErrorCheckIsNull(object obj)
    {
        if (!IsNull(obj)) return false;
        Debug.LogError(GetType().Name + ": reference is null");
        return true;
    }

    static bool IsNull(object obj)
    {
        if (obj == null) return true;
        Object uo = obj as Object;
        return !ReferenceEquals(uo, null) && uo == null;
    }
}
