/*
 * Restarts a particle system every time its object is enabled and switches the object off half a
 * second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class WFX_AutoDestructShuriken : MonoBehaviour
{
    public bool OnlyDeactivate;

    void OnEnable()
    {
        ps.Play();
        StartCoroutine(Kill());
    }

    /// <summary>
    /// Awake runs before the first OnEnable, so ps is already set when Play is called.
    /// </summary>
    void Awake()
    {
        ps = GetComponent<ParticleSystem>();
    }

    IEnumerator CheckIfAlive ()
    {
        while(true)
        {
            yield return new WaitForSeconds(0.5f);
            if (!ps.IsAlive(true))
            {
                if(OnlyDeactivate)
                    gameObject.SetActive(false);
                else
                    Object.Destroy(gameObject);
                break;
            }
        }
    }

    /// <summary>
    /// Deactivating the object stops its coroutines, so each enable starts a fresh half-second
    /// timer.
    /// </summary>
    IEnumerator Kill()
    {
        yield return new WaitForSeconds(0.5f);
        gameObject.SetActive(false);
    }

    private ParticleSystem ps;
}
