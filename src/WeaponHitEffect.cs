/// <summary>
/// Weapon hit effects; None is -1, so Bullet is 0 and Rocket is 1.
/// </summary>
public enum WeaponHitEffect
{
    None = -1,
    Bullet,
    Rocket
}
