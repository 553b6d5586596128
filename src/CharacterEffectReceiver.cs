/*
 * Receives effects for a character and routes them by type to receiver slots. Slot 0 handles
 * damage: it scales the damage by the body part that was hit, then passes it to the character's
 * life control.
 */
using System;
using UnityEngine;

public class CharacterEffectReceiver : EffectReceiver<MyEffect>, IEffectReceiver
{
    CharacterInfo character;
    private void Awake()
    {
        character = GetComponent<CharacterInfo>();
        // The receivers need the character, so it is fetched first.
        InitReceivers();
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
        // One slot per effect type; only slot 0 is filled, and the unique-effect dictionary starts
        // empty.
        effectReceivers = new IEffectTest<MyEffect>[MyEffect.CountTypeEffects];
        effectReceivers[0] = new CharacterDamageReceiver(character, character.LifeControl);

        uniqueEffectReceivers = new System.Collections.Generic.Dictionary<Int32, IEffectTest<MyEffect>>(1);
    }

    IOwner IEffectReceiver.Owner
    {
        get { return Owner; }
    }

    bool IEffectReceiver.CanTakeEffects
    {
        get { return CanTakeEffects; }
    }

    private class CharacterDamageReceiver : IEffectTest<MyEffect>
    {
        private IDamageReceiver dmgReceiver;
        CharacterInfo character;
        public CharacterDamageReceiver() { }
        public CharacterDamageReceiver(CharacterInfo _character, IDamageReceiver receiver)
        {
            character = _character;
            SetReceiver(receiver);
        }

        public void SetReceiver(IDamageReceiver receiver)
        { dmgReceiver = receiver; }

        public void Set(MyEffect effect, GameObject target)
        {
            DamageEffect dmgEff = effect as DamageEffect;

            // Effects that are not damage are ignored.
            if (dmgEff == null) return;

            float damage = dmgEff.Damage;
            if (target != null)
            {
                var limb = target.GetComponent<CharacterLimb>();
                // A target without CharacterLimb takes full damage; for example, PercentDamage 0.5
                // turns 40 into 20. The effect gets its own value back after the damage is dealt,
                // and a null target skips scaling.
                var damagePercent = limb == null ? 1f : limb.PercentDamage;
                dmgEff.Damage *= damagePercent;
            }
            dmgEff.SetDamage(dmgReceiver);
            dmgEff.Damage = damage;
        }
    }

    private class CharacterPhysicsForceReceiver : IEffectTest<MyEffect>
    {
        public CharacterPhysicsForceReceiver() { }
        public void Set(MyEffect effect, GameObject target)
        {

        }
    }
}
