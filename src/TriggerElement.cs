/*
 * Tracks whether one object that passes a predicate is inside a trigger collider and raises enter,
 * wrong-enter and exit hooks for subclasses. A three-state field gates the physics callbacks:
 * entry is accepted only in Exit, exit only in Enter, and Busy blocks both. Entering starts a
 * per-frame coroutine that forces an exit if the tracked object is destroyed or deactivated,
 * because Unity sends no trigger exit in that case. Subclasses must assign Conditions before any
 * entry is accepted, and SetDefault clears it along with the other state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class TriggerElement : MonoBehaviour
{
    /// <summary>
    /// The hooks fire only while this is true; state changes still happen when it is false.
    /// </summary>
    [SerializeField] private bool m_CallEvent = true;

    public bool StopCallEvent
    {
        get { return !m_CallEvent; }
        set { m_CallEvent = !value; }
    }

    protected System.Predicate<GameObject> Conditions;
    protected TriggerZoneState state;
    private Coroutine m_CheckTriggerCoroutine;
    protected GameObject m_TriggerObject;

    /// <summary>
    /// Busy and Exit stop the watcher coroutine and forget the tracked object, while Enter starts
    /// the watcher only if none is running, so entering again never stacks coroutines.
    /// </summary>
    protected TriggerZoneState State
    {
        set
        {
            state = value;
            switch (value)
            {
                case TriggerZoneState.Busy:
                case TriggerZoneState.Exit:
                    if (m_CheckTriggerCoroutine != null)
                    {
                        StopCoroutine(m_CheckTriggerCoroutine);
                        m_CheckTriggerCoroutine = null;
                    }
                    m_TriggerObject = null;
                    return;
                case TriggerZoneState.Enter:
                    if (m_CheckTriggerCoroutine == null)
                        m_CheckTriggerCoroutine = StartCoroutine(CheckTriggerObject());
                    break;
            }
        }
    }

    public void SetDefault()
    {
        // A disabled or inactive zone is put in Busy so it ignores triggers until OnEnable sets
        // Exit.
        State = enabled && gameObject.activeInHierarchy ? TriggerZoneState.Exit : TriggerZoneState.Busy;

        if(m_CheckTriggerCoroutine != null)
        {
            StopCoroutine(m_CheckTriggerCoroutine);
            m_CheckTriggerCoroutine = null;
        }
        Conditions = null;
        m_CallEvent = true;
        OnSetDefault();
    }

    protected abstract void OnSetDefault();

    private IEnumerator CheckTriggerObject()
    {
        while(true)
        {
            yield return null;
            // A destroyed object compares equal to null under Unity's overloaded operator, so this
            // check covers destruction as well as deactivation.
            if (m_TriggerObject == null || !m_TriggerObject.activeSelf || !m_TriggerObject.activeInHierarchy)
                OnExit();
        }
    }

    void OnDisable()
    {
        // OnExit sets Exit and may call the exit hook before Busy is set, so disabling a zone with
        // an object inside still reports the exit.
        if (state == TriggerZoneState.Enter)
            OnExit();
        State = TriggerZoneState.Busy;
    }

    void OnEnable()
    {
        State = TriggerZoneState.Exit;
    }

    protected void OnTriggerEnter(Collider other)
    {
        if (state != TriggerZoneState.Exit)
            return;
        OnEnter(other.gameObject);
    }

    void OnTriggerExit(Collider other)
    {
        if (state != TriggerZoneState.Enter)
            return;
        if (Conditions == null)
            return;
        // The leaving collider is tested with the predicate and is not compared with
        // m_TriggerObject, so any other matching object that leaves also ends the Enter state.
        if (Conditions(other.gameObject))
            OnExit();
    }

    void OnExit()
    {
        State = TriggerZoneState.Exit;
        if (m_CallEvent)
            ExitFromTrigger();
    }

    void OnEnter(GameObject go)
    {
        if (Conditions == null)
            return;
        if(Conditions(go))
        {
            m_TriggerObject = go;
            State = TriggerZoneState.Enter;
            if (m_CallEvent)
                EnterToTrigger(go);
        }
        else if (m_CallEvent)
            WrongEnterFromTrigger(go);
    }

    virtual protected void WrongEnterFromTrigger(GameObject sender)
    {

    }

    virtual protected void EnterToTrigger(GameObject sender)
    {

    }

    virtual protected void ExitFromTrigger()
    {

    }

    protected enum TriggerZoneState
    {
        Busy = 0,
        Exit,
        Enter
    }
}
