/*
 * Clothing entry on the home screen that wears or removes one cloth kind through the player's
 * cloth control. Its status comes from Available and the live dress state: Unavailable, Used or
 * CanUse.
 */
using System;
using UnityEngine;


namespace House
{
    public class HouseCloth : ClothModel, IHouseModel
    {
        public HouseCloth(ClothKinds type) // Visible, Available, used
        {
            Kind = type;
            Init();

            // These flags are set after Init has run, so a constructed entry ends up visible and
            // available.
            Visible = Available = (Byte)1;
        }

        public bool CanSelect(bool state)
        {
            StatusModelHouse status = GetStatus();

            // True is accepted only for an item that can be worn, and false only for one that is
            // worn; for example, Select(true) on a worn item returns false and changes nothing.
            return (state && (status == StatusModelHouse.CanUse))
                || ((status == StatusModelHouse.Used) && (!state));
        }
        public bool Select(bool state)
        {
            if (CanSelect(state))
            {
                MonoSingleton<PlayerController>.I.ControlCloth.SetInSlot(Kind, state);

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
            return MonoSingleton<PlayerController>.I.ControlCloth.GetClothDressStatus(Kind);
        }
    }
}
