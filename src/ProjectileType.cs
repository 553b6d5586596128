/// <summary>
/// Projectile kinds: bullet, shotgun, rocket, two grenades and tank rocket.
/// </summary>
public enum ProjectileType
{
    Bullet,
    Shotgun,
    Rocket,
    Grenade_lemon,
    Grenade_holy,
    RocketTank
}
