/// <summary>
/// Состояния боя с оружием; значение - индекс statesInfo и CharAnimHashes.CombatStates.
/// </summary>
public enum CharacterWeaponCombat
{
    Relax = 0,
    Idle = 1,
    Aim = 2,
    Attack = 3,
    Reload = 4,
    BetweenAttacks = 5,
    PickUpWeapon = 6,
    ReturnBackWeapon = 7
}
