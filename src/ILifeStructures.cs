/*
 * Event payloads for damage, health and armor changes, death and revival, passed to life-event
 * listeners. DamageArgs pairs the incoming damage with what was applied, and DeathArgs carries the
 * damage that caused the death.
 */
using System;
using UnityEngine;

public class DamageArgs : EventArgs
{
    public IncomeDamageInfo Income;

    public OutDamageInfo Output;

    public DamageArgs()
    { }

    public IOwner Owner { get { return Income.Owner; } }

    public System.Object Source { get { return Income.Source; } }
}
public class LifeArgs : EventArgs
{
    public bool ChangeHealth;
    public bool ChangeArmor;

    public FloatValue Health;

    public FloatValue Armor;

    public LifeArgs()
    { }
    /// <summary>
    /// Each setter copies the value and raises its flag, so listeners can tell which part changed.
    /// Reset clears both flags before the object is reused.
    /// </summary>
    public void SetHealth(ref FloatValue health) { Health = health; ChangeHealth = true; }
    public void SetArmor(ref FloatValue armor) { Armor = armor; ChangeArmor = true; }

    public void Reset() { ChangeHealth = ChangeArmor = false; }
}
public struct OutDamageInfo
{
    public float ReceiverDmg;
    public float DmgToArmor;
    public float DmgToHealth;

    public void SetSpecificDamage(float dmgArmor, float dmgHealth)
    {
        DmgToArmor = dmgArmor;
        DmgToHealth = dmgHealth;
    }
}
public class DeathArgs : EventArgs
{
    public DamageArgs Damage;

    public DeathArgs()
    { }
}

public class ResurrectionArgs : EventArgs
{
    public ResurrectionArgs() { }
}
