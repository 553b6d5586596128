/*
 * Holds the home-screen entries for one vehicle category, keyed by garage slot. Entries are added,
 * found and removed by slot ID, and the Visible and Available flags track whether the category has
 * any entries.
 */
using System;
using System.Collections.Generic;

namespace House
{
    public class HouseVehicleCategory : TemplateCategory<HouseVehicle>
    {
        public CategoryVehicle Category;

        public HouseVehicleCategory(CategoryVehicle category)
        {
            Category = category;

            Init();

            this.Available = Visible = (Byte)0;
        }

        public override void Init()
        {
            ID = (Int32)Category;

            // Only car and motorcycle assign Models and Name; any other category leaves both
            // unassigned here.
            switch (Category)
            {
                case CategoryVehicle.CAR:
                    Models = new List<HouseVehicle>(CarStaticData.CountKinds);
                    Name = StaticData.RUL ? "Тачки" : "Cars";
                    break;
                case CategoryVehicle.MOTORCYCLE:
                    Models = new List<HouseVehicle>(MotoStaticData.CountKinds);
                    Name = StaticData.RUL ? "Байки" : "Bikes";
                    break;
            }
        }

        public void Additem(IdentifierClass ic, Int32 slotID)
        {
            // A slot that is already listed is ignored, so each slot maps to at most one entry.
            for (Int32 i = Models.Count - 1; i >= 0; i--)
            {
                if (Models[i].SlotID == slotID)
                    return;
            }

            Models.Add(new HouseVehicle(ic, slotID));

            Available = Visible = (Byte)1;
        }

        public HouseVehicle GetItem(Int32 slotID)
        {
            for (Int32 i = Models.Count - 1; i >= 0; i--)
            {
                if (Models[i].SlotID == slotID)
                    return Models[i];
            }

            return null;
        }

        /// <summary>
        /// Returns true only when an entry with that slot was found and removed.
        /// </summary>
        public Boolean RemoveItem(Int32 slotID)
        {
            for (Int32 i = Models.Count - 1; i >= 0; i--)
            {
                if (Models[i].SlotID == slotID)
                {
                    Models.RemoveAt(i);

                    // Removing the last entry clears both flags; for example, one model is
                    // removed, the count becomes 0, and Available and Visible become 0.
                    Available = Visible = (Models.Count > 0) ? (Byte)1 : (Byte)0;

                    return true;
                }
            }

            return false;
        }
    }
}
