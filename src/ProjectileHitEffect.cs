/// <summary>
/// Hit effect kinds by material, from concrete, meat and metal to blood.
/// </summary>
public enum ProjectileHitEffect
{
    Concrete,
    Meat,
    Metal,
    Wood,
    Dirt,
    Sand,
    Blood
}
