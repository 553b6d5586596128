/*
 * Model for a weapon kind that reads its stats, info and prefab from the weapons static data keyed
 * by Kind, and shows ammo through the player's weapon control.
 */
using System;
using UnityEngine;


[Serializable]
public class WeaponModel : Model
{
    public WeaponsKinds Kind;

    override public Stats[] ViewStats()
    {
        return StaticDataObjects.Weapons.ViewStats(Kind);
    }

    override public GameObject GetObject()
    {
        GameObject prefab = StaticDataObjects.Weapons.GetPrefab((Int32)Kind, 1);

        if (prefab == null)
            return null;

        return UnityEngine.Object.Instantiate<GameObject>(prefab);
    }

    override public String GetCount()
    {
        // Ammo text is shown only when the player's weapon control reports this kind available;
        // otherwise the count is empty.
        if (MonoSingleton<PlayerController>.I.ControlWeapon.CheckAvailable(Kind, 0))
            return WeaponGameUtility.GetViewAmmo(MonoSingleton<PlayerController>.I.ControlWeapon.GetAmmoInfo(Kind));

        return String.Empty;
    }

    override public void Init()
    {
        Clone(StaticDataObjects.Weapons.GetInfo<IdentifierClass>((Int32)Kind));
    }
}
