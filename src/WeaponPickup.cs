/*
 * Pickup that grants count of a weapon kind through AddWeaponCages, and its trigger reacts to the
 * player only. TypeWeapon, the model prefab and the sprite are all derived from m_AddType. Nothing
 * is given when the count is not positive or no PlayerController exists.
 */
using UnityEngine;

public class WeaponPickup : Pickup
{
    private bool m_OnlyAmmo;

    public WeaponPickup(TypePickup type, WeaponsKinds kind, TriggerZone trigger, int count, bool onlyAmmo = false)
        : base(type, trigger)
    {
        m_AddType = (int) WeaponsKinds.WP_CONTROLLER;
        AddType = (int) kind;
        m_Count = count;
        m_OnlyAmmo = onlyAmmo;
        trigger.TypeTriggerZone = TypeEnterTriggerZone.Player;
    }

    private WeaponsKinds TypeWeapon => (WeaponsKinds) m_AddType;
    protected override GameObject GetModel => Object.Instantiate(StaticDataObjects.Weapons.GetPrefab(m_AddType, 1));

    protected override Sprite GetSprite =>
        MonoSingleton<SpriteData>.I.GetCategoryWeaponSpriteByKind(TypeWeapon);

    protected override void OnAction()
    {
        if (m_Count <= 0)
            return;
        if (!MonoSingleton<PlayerController>.Can)
            return;

        // With onlyAmmo set, nothing is given unless CheckAvailable returns true for that kind
        // with 0.
        if (m_OnlyAmmo)
        {
            var res = MonoSingleton<PlayerController>.I.ControlWeapon.CheckAvailable( TypeWeapon, 0 );
            if (!res)
                return;
        }
        
        MonoSingleton<PlayerController>.I.ControlWeapon.AddWeaponCages( TypeWeapon, m_Count );
        AddFlyInfo(m_Count);
    }
}
