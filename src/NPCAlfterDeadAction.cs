/*
 * Relays the EmptyDeath event of the ILifeEvents component found on the same GameObject in Awake
 * to the OnDeath UnityEvent; without that component, OnDeath never fires. DeactiveGameObject
 * switches the GameObject off after a delay in seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class NPCAlfterDeadAction : MonoBehaviour
{
    private ILifeEvents curHealth;
    public UnityEvent OnDeath;

    void Awake()
    {
        curHealth = GetComponent<ILifeEvents>();
        if (curHealth != null)
        {
            curHealth.EmptyDeath += DeathYay;
        }
    }

    void DeathYay()
    {
        if (OnDeath != null)
            OnDeath.Invoke();
    }

    public void DeactiveGameObject(float delay)
    {
        StartCoroutine(DeactiveGameObjectCoroutine(delay));
    }


    IEnumerator DeactiveGameObjectCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        gameObject.SetActive(false);
    }
}
