/// <summary>
/// Ranged weapon info that adds reload time and fire time.
/// </summary>
public interface IRangeWeaponInfo : IWeaponInfo
{
   float ReloadTime { get; }
   float FireTime { get; }
}
