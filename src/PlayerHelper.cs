/*
 * Player-only shortcuts. They find the player character through MonoSingleton<PlayerController>.I
 * and pass the work to CharacterHelper or the player's combat control.
 */
using UnityEngine;

public class PlayerHelper
{
    public static void TakeInHandsPlayerWeapon(WeaponsKinds weapon)
    {
        MonoSingleton<PlayerController>.I.PlayerTarget.CombatControl.EquipWeapon();
    }

    public static void Teleport(Transform target, bool removeFromVehicle = true, bool reactiveChara = true, float valueForRaycast = 20f)
    {
        CharacterHelper.Teleport(MonoSingleton<PlayerController>.I.PlayerTarget, target, removeFromVehicle, reactiveChara, valueForRaycast);
    }

    public static void TeleportForCutscene(Transform target, bool setFists = true, float valueForRaycast = 20f)
    {
        // Always takes the player out of any vehicle and reactivates the character; only the
        // raycast height can be changed.
        Teleport(target, true, true, valueForRaycast);
        if(setFists)
        {
            TakeInHandsPlayerWeapon(WeaponsKinds.Fists);
        }
        else
        {
            // Without fists, UnequipWeapon is called instead of equipping.
            MonoSingleton<PlayerController>.I.PlayerTarget.CombatControl.UnequipWeapon();
        }
    }
}
