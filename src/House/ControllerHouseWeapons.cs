/*
 * Builds the weapons section of the home screen from the player's opened weapon skins, one entry
 * per kind and skin pair. Each kind is filed under the category of the subtype in its static info,
 * and that category is created on first use. Any addition marks the section available.
 */
using System;
using System.Collections.Generic;

namespace House
{
    public sealed class ControllerHouseWeapons : ControllerHouseElement<HouseWeaponCategory, HouseWeapon>
    {
        public ControllerHouseWeapons()
        {
            HouseType = HouseElementType.Weapons;

            Name = StaticData.RUL ? "Оружие" : "Weapons";

            statusMessage = new string[] { StaticData.RUL ? "Недоступно" : "Unavailable", StaticData.RUL ? "Недоступно" : "Unavailable", StaticData.RUL ? "Надето" : "Used", StaticData.RUL ? "Надеть" : "Use" };

            CheckSlots();
        }

        void CheckSlots()
        {
            categories = new List<HouseWeaponCategory>(WeaponStaticData.CountSubtypes);

            // Each saved key is a weapon kind mapped to a collection of opened skin IDs; for
            // example, a key with two skin IDs yields two entries.
            foreach (Int32 key in StaticData.PD.OpenedSkinWeapons.Keys)
            {
                foreach (Int32 value in StaticData.PD.OpenedSkinWeapons[key])
                {
                    AddItem((WeaponsKinds)key, value);
                }
            }

            // CheckAvailable runs once, after all saved skins are added.
            CheckAvailable();
        }

        //Need call from external controller (ControllerTab)
        public void AddItem(WeaponsKinds kind, Int32 skinID)
        {
            IdentifierClass data = StaticDataObjects.Weapons.GetInfo<IdentifierClass>((Int32)kind);

            // Matching on category ID keeps one category per weapon subtype.
            for (Int32 i = categories.Count - 1; i >= 0; i--)
            {
                if (categories[i].ID == data.Type)
                {
                    categories[i].Additem(kind, skinID);

                    Available = (Byte)1;

                    return;
                }
            }       

            HouseWeaponCategory category = new HouseWeaponCategory((WeaponsSubTypes)data.Type);

            category.Additem(kind, skinID);

            categories.Add(category);

            Available = (Byte)1;
        }
    }
}
