/*
 * Builds the vehicles section of the home screen. It starts with no categories, is filled by
 * AddItem and is emptied by RemoveItem as garage slots change. Each vehicle goes into the category
 * that matches its info Type, which is created on first use. Every add and every successful remove
 * raises Change, and emptied categories are dropped from the list.
 */
using System;
using System.Collections.Generic;
namespace House
{
    public sealed class ControllerHouseVehicle : ControllerHouseElement<HouseVehicleCategory, HouseVehicle>
    {
        public ControllerHouseVehicle()
        {
            HouseType = HouseElementType.Vehicles;

            Name = StaticData.RUL ? "Транспорт" : "Vehicles";

            // The third label is empty in both languages, because a vehicle entry never reports
            // the used status.
            statusMessage = new string[] { StaticData.RUL ? "Недоступно" : "Unavailable", StaticData.RUL ? "Недоступно" : "Unavailable", StaticData.RUL ? "" : "", StaticData.RUL ? "Сесть" : "Get" };

            CheckSlots();
        }

        /// <summary>
        /// Raised with this controller after every add, and after a remove that found the slot.
        /// </summary>
        public event Action<IHouseElement> Change;

        void CheckSlots()
        {
            // Unlike the clothes and weapons sections, no saved data is read here, so the list
            // starts empty.
            categories = new List<HouseVehicleCategory>(VehiclesMiscStaticData.CountCategoryVehicle);

            CheckAvailable();
        }

        //Need call from external controller (ControllerTab)
        public void AddItem(IdentifierClass ic, Int32 slotID)
        {
            for (Int32 i = categories.Count - 1; i >= 0; i--)
            {
                if (categories[i].ID == ic.Type)
                {
                    categories[i].Additem(ic, slotID);

                    Available = (Byte)1;

                    if (Change != null)
                        Change(this);

                    return;
                }
            }

            HouseVehicleCategory category = new HouseVehicleCategory((CategoryVehicle)ic.Type);

            category.Additem(ic, slotID);

            categories.Add(category);

            Available = (Byte)1;

            if (Change != null)
                Change(this);
        }

        public void RemoveItem(Int32 slot)
        {
            if (InnerRemoveItem(slot))
                if (Change != null)
                    Change(this);
        }

        private Boolean InnerRemoveItem(Int32 slot)
        {
            // Only the first category that holds the slot is changed; the loop stops there.
            for (Int32 categoryIndex = categories.Count - 1; categoryIndex >= 0; categoryIndex--)
            {
                if (categories[categoryIndex].RemoveItem(slot))
                {
                    if (categories[categoryIndex].Models.Count == 0)
                        categories.RemoveAt(categoryIndex);

                    // Availability is checked again after removal because the section may now be
                    // empty.
                    CheckAvailable();

                    return true;
                }
            }

            return false;
        }
    }
}
