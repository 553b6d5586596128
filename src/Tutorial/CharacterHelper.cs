/*
 * Static helpers for equipping weapons, querying and adding ammo, giving an NPC a weapon, and
 * teleporting the player character. FullTeleport decides between moving whatever transform the
 * player currently controls and the full on-foot Teleport. Teleport disables the character, snaps
 * it to terrain height through TargetTeleport, copies the camera view, equips fists, zeroes
 * velocity and re-enables it. Every on-foot teleport is preceded by KostilSuka.
 */
using PrilaVan;
using UnityEngine;

namespace Tutorial
{
    public class CharacterHelper
    {
        /// <summary>
        /// Equips the given weapon kind from the player's inventory; Teleport uses this to force
        /// fists.
        /// </summary>
        public static void TakeInHandsPlayerWeapon(WeaponsKinds weapon)
        {
           MonoSingleton<PlayerController>.I.PlayerTarget.Inventory.Weapons.SetCurrentWeapon(weapon);
        }

        /// <summary>
        /// True only when weapon control exists, the family has a currently chosen weapon, and that
        /// weapon's kind, got by casting its TYPE, reports full ammo; any missing piece gives
        /// false.
        /// </summary>
        public static bool CheckFullAmmo(WeaponsSubTypes _wst)
        {
            PlayerWeaponControl weapons = MonoSingleton<PlayerController>.I.ControlWeapon;
            GlobalWeapon e = weapons != null ? weapons.GetCurrentChooseWeaponInFamily(_wst) : null;

            return weapons != null && e != null && weapons.IsFullAmmo((WeaponsKinds)e.TYPE);
           
        }

        /// <summary>
        /// Compares with &gt;=, so it tests "at least count": count 5 with FullAmmo 5 gives true. A
        /// negative count is raised to 0. With countAsCages, CountFullAmmoCages is compared instead
        /// of rounds. Missing weapon control or no chosen weapon in the family gives false.
        /// </summary>
        public static bool CheckAmmoMoreThan(WeaponsSubTypes _wst, int count, bool countAsCages = false)
        {
            if (count < 0)
            {
                count = 0;
            }

            PlayerWeaponControl weapons = MonoSingleton<PlayerController>.I.ControlWeapon;
            if (weapons == null)
            {
                return false;
            }

            GlobalWeapon e = weapons.GetCurrentChooseWeaponInFamily(_wst);
            if (e == null)
            {
                return false;
            }

            if (countAsCages)
            {
                return e.Ammo.CountFullAmmoCages >= count;
            }

            return e.Ammo.FullAmmo >= count;
        }

        /// <summary>
        /// A zero count returns early; any other value, negative included, goes to the weapon
        /// control, and nothing happens when the player has none.
        /// </summary>
        public static void AddAmmo(WeaponsKinds kind, int count, bool countAsCage = false)
        {
            if (count == 0)
            {
                return;
            }

            PlayerWeaponControl weapons = MonoSingleton<PlayerController>.I.ControlWeapon;

            if (weapons != null)
            {
                weapons.AddAmmo(kind, count, countAsCage);
            }


        }

        /// <summary>
        /// Restarts vehicle detection and, if the character is falling, resets its fall state to
        /// None; runs just before each on-foot Teleport.
        /// </summary>
        private static void KostilSuka()
        {
            Player.Info.VehicleControl.BeginDetectVehicle();
            if (Player.Info.MoveControl.IsFallState)
            {
                Player.Info.MoveControl.SetFallState(CharacterFallState.None);
            }
        }


        /// <summary>
        /// When the player controls a transform other than the character's own TF, that transform
        /// is moved instead of the character. The exception is FreeMove in a vehicle whose IsMoto
        /// is true: the rider is forced out first and then teleported on foot.
        /// </summary>
        public static void FullTeleport(Transform target)
        {
            GetVehicleMode vehdMode = Player.Info.VehicleControl.Mode;
            if (vehdMode == GetVehicleMode.SeatProcess || vehdMode == GetVehicleMode.StandUpProcess || vehdMode == GetVehicleMode.FreeMove)
            {
                switch (vehdMode)
                {
                    case GetVehicleMode.FreeMove:
                        if (Player.Info.TF != Player.CurrentObjectPlayerControl)
                        {
                            VehicleInfo current = Player.Info.VehicleControl.GetCurrentVehicle();
                            if (current != null && current.IsMoto())
                            {
                                Player.Info.VehicleControl.GetOutOfVehicle(MotoVisualRemove.Force, true);
                                KostilSuka();
                                Teleport(target);
                                // Leaves the switch so the controlled-transform branch below is
                                // skipped.
                                break;
                            }
                        }

                        if (Player.Info.TF != Player.CurrentObjectPlayerControl)
                        {
                            TargetTeleport(Player.CurrentObjectPlayerControl, target);
                        }
                        else
                        {
                            KostilSuka();
                            Teleport(target);
                        }
                        break;
                    case GetVehicleMode.SeatProcess:
                        
                        if (Player.Info.TF != Player.CurrentObjectPlayerControl)
                        {
                            TargetTeleport(Player.CurrentObjectPlayerControl, target);
                        }
                        else
                        {
                            KostilSuka();
                            Teleport(target);
                        }

                        break;
                    // Standing up always teleports the character itself, whichever transform is
                    // controlled.
                    case GetVehicleMode.StandUpProcess:
                        KostilSuka();
                        Teleport(target);
                        break;
                }
            }
            else
            {
                if (Player.Info.TF != Player.CurrentObjectPlayerControl)
                {
                    TargetTeleport(Player.CurrentObjectPlayerControl, target);
                }
                else
                {
                    KostilSuka();
                    Teleport(target);
                }
            }
        }

        /// <summary>
        /// A null target does nothing. The move, camera copy, weapon swap and velocity reset all
        /// happen while the player object is inactive, and it is reactivated last.
        /// </summary>
        public static void Teleport(Transform target)
        {
            if (target == null)
            {
                return;
            }

            MonoSingleton<PlayerController>.I.PlayerTarget.gameObject.SetActive(false);
            TargetTeleport(MonoSingleton<PlayerController>.I.PlayerTarget.transform, target);
            FreeLookCam.I.LookAtCopyFromTarget(target);
            TakeInHandsPlayerWeapon(WeaponsKinds.Fists);
            MonoSingleton<PlayerController>.I.PlayerTarget.RB.velocity = Vector3.zero;
            MonoSingleton<PlayerController>.I.PlayerTarget.gameObject.SetActive(true);
        }



        public static void TargetTeleport(Transform target, Transform targetPosition)
        {
            // Unity's bool check returns early when either transform is null or destroyed.
            if (!target || !targetPosition)
            {
                return;
            }

            Vector3 alignPos = targetPosition.position;

            // Only the height comes from the terrain raycast at the target point; the target's own
            // Y is discarded.
            alignPos.y = ControllerTerrain.GetHeightByRaycast(alignPos);

            target.position = alignPos;
            target.rotation = targetPosition.rotation;

        }

        /// <summary>
        /// Searches children for the inventory, inactive ones included; with none, nothing changes.
        /// The weapon is added, given unlimited ammo and an empty ammo entry, then equipped. Damage
        /// is overridden only when it is above 0.
        /// </summary>
        public static void GiveCharacterWeapon(GameObject man, WeaponsKinds gun, int damage = 0)
        {
            
            CharacterInventory inv = man.GetComponentInChildren<CharacterInventory>(true);
           

            if (inv != null)
            {
                WeaponInventory weapons = inv.Weapons;
                weapons.AddWeapon(gun);
                weapons.SetUnlimitedAmmo(gun, true);
                weapons.AddWeaponAmmo(gun, 0, true);
                if (damage > 0)
                {
                    weapons.GetWeapon(gun).Info.Damage = damage;
                }
                weapons.SetCurrentWeapon(gun);
            }
        }
    }
}
