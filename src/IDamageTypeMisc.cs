/// <summary>
/// Read-write flag for immunity to explosion damage.
/// </summary>
public interface IDamageTypeMisc
{
    bool DamageExplosionImmune { get; set; }
}
