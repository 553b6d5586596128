/// <summary>
/// Pickup kinds: none, kit, money, weapon or weapon ammo.
/// </summary>
public enum TypePickup
{
    None,
    Kit,
    Money,
    Weapon,
    WeaponAmmo
}
