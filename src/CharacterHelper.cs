/*
 * Static helpers for characters: playing an override clip on animator layer 1, moving a character
 * to a target transform, and granting a weapon with unlimited ammo.
 */
using UnityEngine;

public class CharacterHelper
{
    /// <summary>
    /// The clip is registered and applied as an override first; only then is layer 1 set to full
    /// weight and crossfaded over 0.5 s.
    /// </summary>
    public static void PlayAnim(CharacterAnimatorWrapper aw, AnimationInfo clip)
    {
        aw.AddOverrideAnim(clip);
        aw.OverrideAnim();
        aw.SetLayerWeight(1, 1);
        aw.AnyCrossFadeInFixedTime(0.5f, 1);
    }

    public static void Teleport(CharacterInfo chara, Transform target, bool removeFromVehicle = true, bool reactiveChara = true, float valueForRaycast = 20f)
    {
        if (chara == null)
        {
            Debug.LogError(typeof(CharacterHelper) + " error: Character is null in teleport");
            return;
        }
        if (target == null)
        {
            Debug.LogError(typeof(CharacterHelper) + " error: Target is null in teleport");
            return;
        }

        // Optionally forces the character out of its vehicle first, so it is moved on its own.
        if (removeFromVehicle && chara.VehicleControl.CharInVehicle)
        {
            chara.VehicleControl.GetOutOfVehicle(MotoVisualRemove.Force, true);
        }

        chara.TeleportOnSurface(target, reactiveChara, valueForRaycast);
        // Velocity is cleared after the move so the body does not keep its old motion at the new
        // spot.
        chara.RB.velocity = Vector3.zero;
    }

    /// <summary>
    /// A null inventory is skipped without any log, unlike the checks in Teleport.
    /// </summary>
    public static void GiveCharacterWeapon(CharacterInventory inv, WeaponsKinds gun, bool setCurrent = true)
    {
        if (inv != null)
        {
            inv.Weapons.AddWeapon(gun);
            inv.Weapons.SetUnlimitedAmmo(gun, true);
            inv.Weapons.AddWeaponAmmo(gun, 0, true);
            if (setCurrent)
            {
                inv.Weapons.SetCurrentWeapon(gun);
            }
        }
    }

    public static void GiveCharacterWeapon(GameObject man, WeaponsKinds gun, bool setCurrent = true)
    {
        if (man != null)
        {
            // The search includes inactive children, so an inactive inventory is still found.
            GiveCharacterWeapon(man.GetComponentInChildren<CharacterInventory>(true), gun, setCurrent);
        }
    }
}
