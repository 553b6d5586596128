/*
 * Weapon skin entry on the home screen for one weapon kind, with the skin ID stored in ADD_ID. It
 * counts as used when the weapon currently chosen in that kind's family has the same type and
 * skin. Selecting with true picks this kind in its family if needed and then applies the skin.
 */
using System;


namespace House
{
    public class HouseWeapon : WeaponModel, IHouseModel
    {
        public HouseWeapon(WeaponsKinds type, Int32 skinID) // Visible, Available, used
        {
            Kind = type;
            ADD_ID = skinID; //It's not standart for WeaponModel. Usually here placed Name bicause in HouseElements we use only types, damage and worth, but for HouseController we use Static Data

            Init();
            Visible = Available = (Byte)1;
        }

        public bool CanSelect(bool state)
        {
            return state && (GetStatus() == StatusModelHouse.CanUse);
        }
        public bool Select(bool state)
        {
            if (CanSelect(state))
            {
                // When the family has no chosen weapon nothing changes, yet Select still returns
                // true.
                GlobalWeapon globalWeapon = MonoSingleton<PlayerController>.I.ControlWeapon.GetCurrentChooseWeaponInFamily(Kind);

                if (globalWeapon != null)
                {
                    // The family's choice is switched only when another kind is chosen, and always
                    // before the skin change.
                    if (globalWeapon.Info.ID != (Int32)Kind)
                        MonoSingleton<PlayerController>.I.ControlWeapon.ChooseWeaponInFamily(Kind);

                    MonoSingleton<PlayerController>.I.ControlWeapon.ChangeSkin(Kind, ADD_ID);
                }

                return true;
            }

            return false;
        }

        public StatusModelHouse GetStatus()
        {
            if (Available == 0)
                return StatusModelHouse.Unavailable;

            return (IsUsed()) ? StatusModelHouse.Used : StatusModelHouse.CanUse;
        }
        public bool IsUsed()
        {
            GlobalWeapon globalWeapon = MonoSingleton<PlayerController>.I.ControlWeapon.GetCurrentChooseWeaponInFamily(Kind);

            return (globalWeapon != null) && (globalWeapon.TYPE == (Int32)Kind && globalWeapon.SkinID == ADD_ID);
        }
    }
}
