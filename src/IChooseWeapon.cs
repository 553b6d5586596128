/*
 * Weapon selection contract: the current weapon is chosen by subtype or by kind, and changes are
 * announced through three events.
 */
using System;

public interface IChooseWeapon
{
    event Action ChangeCurrentWeapon;

    event Action<GlobalWeapon> ChangeWeaponData;
    event Action ChangeCurrentWeaponData;

    WeaponsKinds CurrentTypeWeapon { get; }

    GlobalWeapon CurrentWeapon { get; }

    WeaponsSubTypes CurrentSubTypeWeapon { get; }

    void SetCurrentWeapon(WeaponsSubTypes subtype);

    void SetCurrentWeapon(WeaponsKinds kind);

    bool CheckChosenWeaponInFamily(WeaponsSubTypes subType);

    /// <summary>
    /// The weapon array is passed by ref, so an implementation may replace or resize it before
    /// returning its int result.
    /// </summary>
    int GetChoosedInFamilies(ref GlobalWeapon[] weapons);
}
