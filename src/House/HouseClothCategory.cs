/*
 * Groups home-screen clothing entries under one clothes subtype, taking its ID and Name from the
 * clothes static data. A new category starts hidden and unavailable, and adding its first kind
 * makes it visible and available.
 */
using System;
using System.Collections.Generic;

namespace House
{
    public class HouseClothCategory : TemplateCategory<HouseCloth>
    {
        public ClothesSubTypes Category;

        public HouseClothCategory(ClothesSubTypes category)
        {
            Category = category;

            Init();

            this.Available = Visible = (Byte)0;
        }

        override public void Init()
        {
            Models = new List<HouseCloth>(ClothStaticData.CountKinds);

            ID = (Int32)Category;

            IdentifierClass data = StaticDataObjects.Clothes.GetData<IdentifierClass>(ID);

            Name = data.Name;
        }

        public void Additem(ClothKinds type)
        {
            // A kind that is already present is ignored, so each kind appears once per category.
            for (Int32 i = Models.Count - 1; i >= 0; i--)
            {
                if (Models[i].Kind == type)
                    return;
            }

            Models.Add(new HouseCloth(type));

            Available = Visible = (Byte)1;
        }
    }
}
