/*
 * Groups weapon skin entries under one weapon subtype, with ID and Name from the weapons static
 * data. It starts hidden and unavailable and becomes both once an entry is added.
 */
using System;
using System.Collections.Generic;

namespace House 
{
    public class HouseWeaponCategory : TemplateCategory<HouseWeapon>
    {
        public WeaponsSubTypes Category;

        public HouseWeaponCategory(WeaponsSubTypes category)
        {
            Category = category;

            Init();

            this.Available = Visible = (Byte)0;
        }

        override public void Init()
        {
            Models = new List<HouseWeapon>(WeaponStaticData.CountKinds);

            ID = (Int32)Category;

            IdentifierClass data = StaticDataObjects.Weapons.GetData<IdentifierClass>(ID);

            Name = data.Name;
        }

        public void Additem(WeaponsKinds type, Int32 skinID)
        {
            for (Int32 i = Models.Count - 1; i >= 0; i--)
            {
                // Entries are unique by kind and skin ID together, so one kind can appear several
                // times with different skins.
                if ((Models[i].Kind == type) && (Models[i].ADD_ID == skinID))
                    return;
            }

            Models.Add(new HouseWeapon(type, skinID));

            Available = Visible = (Byte)1;
        }
    }
}
