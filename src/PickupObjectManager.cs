/*
 * Builds pickup GameObjects from named prefabs. Each Create method instantiates the prefab for its
 * type and wraps the prefab's TriggerZone in the matching Pickup subclass, whose constructor hooks
 * the zone and builds the model. It can also schedule the object's destruction. The Pickup
 * instance is not returned; it stays reachable through the zone's Enter handler, so the caller
 * holds only the GameObject.
 */
using UnityEngine;

public class PickupObjectManager {
    public static GameObject GetPickupPrefab(TypePickup type) {
        switch (type) {
        case TypePickup.Money:
            return PrefabsData.Get("DefaultPickup");
        case TypePickup.Weapon:
            return PrefabsData.Get("WeaponPickup");
        // Weapon and ammo-only pickups share one prefab and differ only in the onlyAmmo flag
        // passed to WeaponPickup.
        case TypePickup.WeaponAmmo:
            return PrefabsData.Get("WeaponPickup");
        case TypePickup.Kit:
            return PrefabsData.Get("KitPickup");
        }
        return null;
    }

    public static GameObject GetDefaultPrefabTriggerZone() {
        return PrefabsData.Get("DefaultTriggerZone");
    }

    public static GameObject GetDefaultTriggerZone() {
        return Object.Instantiate(GetDefaultPrefabTriggerZone());
    }

    public static GameObject GetPickup(TypePickup type) {
        return Object.Instantiate(GetPickupPrefab(type));
    }

    /// <summary>
    /// The negative-infinity default for lifeTime means SetLifeTime schedules no expiry.
    /// </summary>
    public static GameObject CreateWeaponPickup(WeaponsKinds type, int ammoCages, bool onlyAmmo = false, float lifeTime = float.NegativeInfinity) {
        var go = GetPickup(onlyAmmo ? TypePickup.WeaponAmmo : TypePickup.Weapon);
        var trigger = go.GetComponent<TriggerZone>();
        var weaponPickup = new WeaponPickup(onlyAmmo ? TypePickup.WeaponAmmo : TypePickup.Weapon, type, trigger, ammoCages, onlyAmmo);

        SetLifeTime(go, lifeTime);

        return go;
    }
    public static GameObject CreateMoneyPickup(int count, float lifeTime = float.NegativeInfinity) {
        var go = GetPickup(TypePickup.Money);
        var trigger = go.GetComponent<TriggerZone>();
        var weaponPickup = new MoneyPickup(TypePickup.Money, trigger, count);

        SetLifeTime(go, lifeTime);

        return go;
    }
    public static GameObject CreateKitPickup(TypeKit type, int count, float lifeTime = float.NegativeInfinity) {
        var go = GetPickup(TypePickup.Kit);
        var trigger = go.GetComponent<TriggerZone>();
        var weaponPickup = new KitPickup(TypePickup.Kit, type, trigger, count);

        SetLifeTime(go, lifeTime);

        return go;
    }

    private static void SetLifeTime(GameObject go, float lifeTime) {
        // Only a positive lifetime schedules removal. The null check covers a pickup that was
        // already collected and destroyed before the timer fires.
        if (lifeTime > 0) {
            TimerController.StaticAddTimer(lifeTime, () => {
                if (go != null) {
                    Object.Destroy(go);
                }
            }, false);
        }
    }
}
