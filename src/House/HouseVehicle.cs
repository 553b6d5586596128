/*
 * Garage vehicle entry on the home screen, tied to one garage slot. Selecting it unpacks that
 * slot's vehicle, and its preview model comes from the garage rather than a static prefab. IsUsed
 * always returns false, so an available entry is always CanUse.
 */
using System;
using UnityEngine;


namespace House
{
    public class HouseVehicle : VehicleModel, IHouseModel
    {
        public Int32 SlotID;
    
        public HouseVehicle(Int32 type, Int32 subtype, String name, Int32 slotID)
        {
            ID = type;
            Type = subtype;
            Name = name; 
            // ADD_ID mirrors the slot ID in both constructors.
            ADD_ID = slotID;

            SlotID = slotID;
        }

        public HouseVehicle(IdentifierClass ic, Int32 slotID)
        {
            SlotID = slotID;
            ADD_ID = slotID;

            Clone(ic);

            Category = Type; // Yeh. T.K. category and subtype is a same code.

            Visible = Available = (Byte)1;
        }

        override public GameObject GetObject()
        {
            return GarageController.I.CreateModelVehicleFromGarage(SlotID);
        }

        /// <summary>
        /// Passing false never succeeds; a vehicle can be taken out from here but not put back.
        /// </summary>
        public bool CanSelect(bool state)
        {
            return ((GetStatus() == StatusModelHouse.CanUse) && state);
        }
        public bool Select(bool state)
        {
            if (CanSelect(state))
            {
                GarageController.I.UnpackVehicle(SlotID);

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
            return false;
        }
    }
}
