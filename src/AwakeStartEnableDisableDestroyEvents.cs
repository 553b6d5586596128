/*
 * Forwards each Unity lifecycle callback (Awake, Start, OnEnable, OnDisable and OnDestroy) to the
 * UnityEvent of the same name, skipping events that are null. For an object that starts active,
 * Unity calls them in the order Awake, OnEnable, Start.
 */
using UnityEngine;
using UnityEngine.Events;

public class AwakeStartEnableDisableDestroyEvents : MonoBehaviour
{
    public UnityEvent AwakeEvent;
    public UnityEvent StartEvent;
    public UnityEvent OnEnableEvent;
    public UnityEvent OnDisableEvent;
    public UnityEvent OnDestroyEvent;
    private void Awake()
    {
        if (AwakeEvent != null)
            AwakeEvent.Invoke();
        
    }

    void Start()
    {
        if (StartEvent != null)
            StartEvent.Invoke();
    }

    private void OnEnable()
    {
        if (OnEnableEvent != null)
            OnEnableEvent.Invoke();
    }

    private void OnDisable()
    {
        if (OnDisableEvent != null)
            OnDisableEvent.Invoke();
    }

    private void OnDestroy()
    {
        if (OnDestroyEvent != null)
            OnDestroyEvent.Invoke();
    }
}
