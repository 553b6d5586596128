/*
 * While enabled, listens for ManagerHits.CreateHit and passes the hitting object's effects to the
 * hit target's effect receiver. Subscribing in OnEnable and unsubscribing in OnDisable keeps
 * exactly one handler per enabled instance.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class ManagerEffects : MonoBehaviour
{
    public static ManagerEffects I;

    private void Awake()
    {
        I = this;
    }

    private void OnEnable()
    {
        ManagerHits.CreateHit += OnCreateHit;
     
    }


    private void OnDisable()
    {
        ManagerHits.CreateHit -= OnCreateHit;
    
    }

    /// <summary>
    /// Any missing link ends silently: no subject or target, no IEffectDealer, no IReceiver, no
    /// EffectReceiver, or CanTakeEffects false. The receiver is looked up on Target, but it is
    /// given PartTarget, the object of the collider that was hit.
    /// </summary>
    void OnCreateHit(HitInfo projHit)
    {
        if (projHit.Subject == null || projHit.Target == null)
        {
            return;
        }

        var dealer = projHit.Subject.GetComponent<IEffectDealer>();
        if (dealer == null)
        {
            return;
        }

        IReceiver eff = projHit.Target.GetComponent<IReceiver>();

        if (eff == null)
        {
            return;
        }

        IEffectReceiver receiver = eff.EffectReceiver;
        if (receiver == null || receiver.CanTakeEffects == false)
        {
            return;
        }

        receiver.SetEffects(dealer.Effects, projHit.PartTarget);
    }


    public void CreateEffects(IEffectDealer dealer, ref Vector3 pos, ref Vector3 dir, GameObject target)
    {
    }

    public void CreateEffects(MyEffect[] effects, ref Vector3 pos, ref Vector3 dir, GameObject target)
    {
    }
}
