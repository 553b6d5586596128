/*
 * Base for panels that report activation changes: Active toggles the GameObject, runs the
 * OnInnerActive hook and raises OnActive with the ID given in SetPanelElement. Unity's enable and
 * disable callbacks route through the same method, so switching the object directly keeps the flag
 * and event in step.
 */
using System;
using Obfuscator.Attribute;
using UnityEngine;


public abstract class IPanelElementUI : MonoBehaviour
{
    public event Action<int, bool> OnActive;
    int ID;
    public int Priority = 0;

    private bool _pauseElementInit = false;
    public bool PauseOnActive = true;
    /// <summary>
    /// -1 means not yet set, 0 inactive, 1 active; from -1 a call to Active(false) returns early
    /// because IsActive already reads false.
    /// </summary>
    protected int isActive = -1;
    public bool IsActive { get { return isActive == 1; } }

    protected virtual void OnInnerActive(bool state)
    {
    }

    [DoNotRename]
    public void Active(bool state)
    {
        if (IsActive == state)
        {
            return;
        }
        // The flag is stored before SetActive, so the OnEnable or OnDisable it triggers sees the
        // new value and doesn't call Active again.
        isActive = state ? 1 : 0;
        gameObject.SetActive(state);
        OnInnerActive(state);
        if (OnActive != null)
        {
            OnActive(ID, state);
        }
    }

    public virtual void Init()
    {

    }
    public void SetPanelElement(int id, bool activity)
    {
        ID = id;
        if (_pauseElementInit == false)
        {
            Init();
            _pauseElementInit = true;
        }
        Active(activity);
    }

    protected virtual void Disable()
    {
    }

    protected virtual void Enable()
    {
    }

    void OnDisable()
    {
        Disable();
        // Only the object itself being switched off clears the flag; when a parent is deactivated,
        // activeSelf stays true and the flag is kept.
        if (IsActive && !gameObject.activeSelf)
        {
            Active(false);
        }
    }

    void OnEnable()
    {
        Enable();
        if (!IsActive)
        {
            Active(true);
        }
    }
}
