/*
 * Builds the clothes section of the home screen from the player's saved clothes, filing each owned
 * kind into a category by the subtype in its static info. A category is created when the first
 * item of its subtype arrives, and adding any item marks the section available.
 */
using System;
using System.Collections.Generic;

namespace House
{
    public sealed class ControllerHouseClothes : ControllerHouseElement<HouseClothCategory, HouseCloth>
    {
        public ControllerHouseClothes()
        {
            HouseType = HouseElementType.Clothes;

            Name = StaticData.RUL ? "Одежда" : "Clothes";

            // Labels are picked by StaticData.RUL; the first two entries hold the same unavailable
            // text.
            statusMessage = new string[] { StaticData.RUL ? "Недоступно" : "Unavailable", StaticData.RUL ? "Недоступно" : "Unavailable", StaticData.RUL ? "Снять" : "Used", StaticData.RUL ? "Надеть" : "Use" };

            CheckSlots();
        }    

        void CheckSlots()
        {
            categories = new List<HouseClothCategory>(ClothStaticData.CountSubtypes);

            foreach (Int32 key in StaticData.PD.Clothes.Keys)
            {
                // Only entries with a value above -1 count as owned; -1 or lower is skipped.
                if (StaticData.PD.Clothes[key] > -1)
                    AddItem((ClothKinds)key);
            }

            // CheckAvailable runs only after every saved item is added, so it sees the full
            // category list.
            CheckAvailable();
        }

        //Need call from external controller (ControllerTab)
        public void AddItem(ClothKinds kind)
        {
            IdentifierClass data = StaticDataObjects.Clothes.GetInfo<IdentifierClass>((Int32)kind);

            // Existing categories are searched by ID first, which keeps one category per subtype.
            for (Int32 i = categories.Count - 1; i >= 0; i--)
            {
                if (categories[i].ID == data.Type)
                {
                    categories[i].Additem(kind);

                    Available = (Byte)1;

                    return;
                }
            }

            HouseClothCategory category = new HouseClothCategory((ClothesSubTypes)data.Type);

            category.Additem(kind);

            categories.Add(category);

            Available = (Byte)1;
        }
    }
}
