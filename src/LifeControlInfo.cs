/*
 * Life setup data: HP, armor and the option flags each come with a bool that says whether that
 * group is applied.
 */
using UnityEngine;


public struct LifeControlInfo
{
    public bool SetHP;
    public float CurrentHP;
    public float MaxHP;

    public bool SetArmor;
    public float CurrentArmor;
    public float MaxArmor;

    public bool IsOptions;
    public bool Immortal;
    public bool Invulnerable;
    public bool DamageExplosionImmune;
}
