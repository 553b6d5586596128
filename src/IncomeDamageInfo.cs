using System;
using UnityEngine;

/// <summary>
/// Входящий урон: величина, кто нанёс (Owner) и чем (Source).
/// A value: a copy can be scaled without touching the original (ExplosionDamage scales one copy
/// per target).
/// </summary>
[Serializable]
public struct IncomeDamageInfo
{
    public float Damage;

    /// <summary>
    /// Весь урон идёт сразу в здоровье, минуя броню
    /// </summary>
    public bool IgnoreArmor;

    /// <summary>
    /// Урон от взрыва (его не получают цели с DamageExplosionImmune)
    /// </summary>
    public bool Explosion;

    /// <summary>
    /// Объект, которым нанесён урон
    /// </summary>
    public GameObject Source;

    /// <summary>
    /// Владелец урона (стрелок, водитель)
    /// </summary>
    public IOwner Owner;

    public IncomeDamageInfo(float damage, GameObject source = null, IOwner owner = null, bool ignoreArmor = false)
    {
        Damage = damage;
        IgnoreArmor = ignoreArmor;
        Explosion = false;
        Source = source;
        Owner = owner;
    }
}
