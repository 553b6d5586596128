/// <summary>
/// Ranged weapon that adds reload, firing, dispersion, ammo, info and a view to IWeapon, with
/// reload states given as integers.
/// </summary>
public interface IRangeWeapon : IWeapon
{
    int CanReload { get; }

    int IsReload { get; }

    bool Reload();

    void InstantlyReload();

    FloatValue Dispersion { get; }

    IAmmo Ammo { get; }

    IRangeWeaponInfo Info { get; }

    IViewFireArm View { get; }

    bool Fire();
}
