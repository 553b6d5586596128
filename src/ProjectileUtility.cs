/*
 * Effect data types. MyEffect carries a type number, a position and direction, the owner and the
 * initiating object. Subclasses add damage, optionally tagged with a weapon kind, or a physics
 * push. DamageEffect turns its fields into an IncomeDamageInfo, and PhysicsForceEffect pushes an
 * IPhysicsForceReceiver.
 */
using UnityEngine;

public abstract class MyEffect : IEffectType
{
    /// <summary>
    /// Set once, before first use, to the number of values in TypeDefaultEffect.
    /// </summary>
    public static readonly int CountTypeEffects = System.Enum.GetValues(typeof(TypeDefaultEffect)).Length;

    public int Type;

    public Vector3 Position;
    public Vector3 Direction;

    public IOwner Owner;
    /// <summary>
    /// Кто инициировал эффект
    /// </summary>
    public GameObject Subject;

    /// <summary>
    /// Both Set overloads return this, so calls chain, as in effect.Set(subject, owner).Set(ref
    /// pos, ref dir); the ref vectors are copied into the fields.
    /// </summary>
    public MyEffect Set(GameObject subject, IOwner owner)
    {
        Subject = subject;
        Owner = owner;
        return this;
    }

    public MyEffect Set(ref Vector3 pos, ref Vector3 dir)
    {
        Position = pos;
        Direction = dir;
        return this;
    }

    public int EffectType => Type;
}

public class RangeHitVisualEffect : MyEffect
{
}

public class WeaponDamageEffect : DamageEffect
{
    public WeaponsKinds Kind;
    public WeaponHitEffect HitEffect;

    public WeaponDamageEffect(WeaponsKinds kind, WeaponHitEffect hitEffect, float dmg, float time = -1f)
    {
        Kind = kind;
        HitEffect = hitEffect;
        Damage = dmg;
        WaitTime = time;
    }
}

public class DamageEffect : MyEffect
{
    public float Damage;
    public float WaitTime;
    public int TypeEffect;

    public IncomeDamageInfo GetInfo()
    {
        return new IncomeDamageInfo()
        {
            Damage = Damage,
            Source = Subject,
            Owner = Owner,
        };
    }

    /// <summary>
    /// Builds the same data as GetInfo, but delivers it only when the receiver reports CanDamage; a
    /// null receiver is ignored.
    /// </summary>
    public void SetDamage(IDamageReceiver dr)
    {
        if (dr == null)
        {
            return;
        }

        if (dr.CanDamage)
        {
            IncomeDamageInfo info = new IncomeDamageInfo();
            info.Damage = Damage;
            info.Source = Subject;
            info.Owner = Owner;
            dr.SetDamage(info);
        }
    }
}

public sealed class PhysicsForceEffect : MyEffect
{
    public float Force;
    public ForceMode Mode;

    public void SetForce(IPhysicsForceReceiver receiver)
    {
        if (receiver == null || receiver.CanSetForce == false)
        {
            return;
        }
        // Direction is not normalized here, so the push scales with its length: Direction (0,0,2)
        // with Force 5 gives (0,0,10).
        receiver.SetForceAtPosition(this.Direction * this.Force, this.Position, Mode);
    }
}
