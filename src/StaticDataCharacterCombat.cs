/*
 * Counts the values of CharacterWeaponCombat once, at first use.
 */
using System;
using UnityEngine;

public class StaticDataCharacterCombat 
{
    public static readonly int CountCharacterWeaponActions = Enum.GetValues(typeof(CharacterWeaponCombat)).Length;
}
