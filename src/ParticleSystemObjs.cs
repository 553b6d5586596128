/*
 * Serializable holder that finds a particle controller under GO, inactive children included, and
 * passes activation requests to it.
 */
using System;

using UnityEngine;

[Serializable]
public class ParticleSystemObjs
{
    public GameObject GO;


    private AutoDeactiveOrDestroyParticleSystem psControl;

    bool IsInit;

    public void Init()
    {
        // With no GO, IsInit stays false and SetActive does nothing.
        if (GO == null)
        {
            return;
        }
        
        psControl = GO.GetComponentInChildren<AutoDeactiveOrDestroyParticleSystem>(true);

        IsInit = true;
    }

    public void SetActive(bool state)
    {
        if (IsInit && psControl != null)
        {
            psControl.SetActive(state);
        }
    }
}
