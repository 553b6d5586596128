/*
 * Routes effects to per-type handlers by the effect's integer EffectType. EffectReceiver looks a
 * type up first in an array indexed by type and, beyond the array, in a dictionary, dropping
 * effects with no handler. VehicleEffectReceiver fills slot 0 in Start with a handler that passes
 * each damage effect, scaled by Percent, to the IDamageReceiver on the same GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class EffectReceiver<T> : MonoBehaviour where T : IEffectType
{
    protected const int defUniqueEffects = 1;

    [SerializeField]
    protected bool takeEffects = true;

    protected IEffectTest<T>[] effectReceivers;
    protected Dictionary<int, IEffectTest<T>> uniqueEffectReceivers;

    public bool CanTakeEffects
    {
        get
        {
            // Reads both collections, so it needs InitReceivers to have run in Start before any
            // SetEffect call. False when disabled or when no handler is registered.
            return takeEffects && (effectReceivers.Length > 0 || uniqueEffectReceivers.Count > 0); 
        }
        set
        {
            takeEffects = value;
        }
    }

    public virtual void SetEffects(T[] effects, GameObject target)
    {
        if (!CanTakeEffects || effects == null)
        {
            return;
        }
        for (int i = 0; i < effects.Length; i++)
        {
            InnerSetEffect(effects[i], target);
        }
    }

    public virtual void SetEffect(T effect, GameObject target)
    {
        if (!CanTakeEffects)
        {
            return;
        }
        InnerSetEffect(effect, target);
    }

    /// <summary>
    /// In-range types use the array and an empty slot drops the effect; higher types use the
    /// dictionary, where a missing entry also drops it. Type 0 never reaches the dictionary.
    /// </summary>
    private void InnerSetEffect(T effect, GameObject target)
    {
        if (effect == null)
        {
            return;
        }

        int type = effect.EffectType;

        if (effectReceivers.Length > type)
        {
            if (effectReceivers[effect.EffectType] == null)
            {
                return;
            }
            effectReceivers[effect.EffectType].Set(effect, target);
        }
        else if (type != 0)
        {
            IEffectTest<T> receiver;
            if (uniqueEffectReceivers.TryGetValue(type, out receiver))
            {
                receiver.Set(effect, target);
            }
        }
    }

    public IOwner Owner
    {
        get
        {
            return null;
        }
    }
}

public sealed class VehicleEffectReceiver : EffectReceiver<MyEffect>, IEffectReceiver
{
    private static readonly IEffectTest<MyEffect> dmgReceiver = new VehicleDamageReceiver();
    private static readonly IEffectTest<MyEffect> forceReceiver = new VehiclePhysicsForceReceiver();

    /// <summary>
    /// Fraction of each damage passed on; the default 0.5 halves it.
    /// </summary>
    public float Percent = 0.5f;

    private void Start()
    {
        InitReceivers();
    }

    IOwner IEffectReceiver.Owner
    {
        get
        {
            return Owner;
        }
    }

    bool IEffectReceiver.CanTakeEffects
    {
        get
        {
            return CanTakeEffects;
        }
    }

    public override void SetEffects(MyEffect[] effects, GameObject target)
    {
        base.SetEffects(effects, target);
    }

    public override void SetEffect(MyEffect effect, GameObject target)
    {
        base.SetEffect(effect, target);
    }

    private void InitReceivers()
    {
        // Slots other than 0 stay null, so effects of those types are ignored.
        effectReceivers = new IEffectTest<MyEffect>[MyEffect.CountTypeEffects];
        effectReceivers[0] = new VehicleDamageReceiver(GetComponent<IDamageReceiver>(), this);

        uniqueEffectReceivers = new Dictionary<int, IEffectTest<MyEffect>>(defUniqueEffects);
    }

    private class VehicleDamageReceiver : IEffectTest<MyEffect>
    {
        private IDamageReceiver dmgReceiver;
        private VehicleEffectReceiver eff;

        public VehicleDamageReceiver()
        {
        }

        public VehicleDamageReceiver(IDamageReceiver receiver, VehicleEffectReceiver effRec)
        {
            dmgReceiver = receiver;
            eff = effRec;
        }

        public void SetReceiver(IDamageReceiver receiver)
        {
            dmgReceiver = receiver;
        }

        public void Set(MyEffect effect, GameObject target)
        {
            DamageEffect myeff = effect as DamageEffect;
            if (myeff == null)
            {
                return;
            }

            // Damage is scaled only around the SetDamage call and then restored: 40 with Percent
            // 0.5 is applied as 20 and set back to 40.
            var baseDamage = myeff.Damage;
            myeff.Damage *= eff.Percent;
            myeff.SetDamage(dmgReceiver);
            myeff.Damage = baseDamage;
        }
    }

    private class VehiclePhysicsForceReceiver : IEffectTest<MyEffect>
    {
        public void Set(MyEffect effect, GameObject target)
        {
        }
    }
}
