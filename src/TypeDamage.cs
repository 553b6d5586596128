/// <summary>
/// Damage kinds: default, bullet and explosion.
/// </summary>
public enum TypeDamage
{
    Default,
    Bullet,
    Explosion
}
