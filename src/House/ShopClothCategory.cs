/*
 * Clothes shop category whose ID and name come from static clothing data for its subtype. Init
 * also initializes each model.
 */
using UnityEngine;

namespace House
{
    /// <summary>
    /// Template описывает свойства, которые есть у всех категорий
    /// </summary>
    [System.Serializable]
    public class ShopClothCategory : TemplateCategory<ShopCloth>
    {
        public ClothesSubTypes Category;
        public override void Init()
        {
            // SelectItem compares against this looked-up ID, so the category is found by its
            // static-data ID.
            IdentifierClass ID = StaticDataObjects.Clothes.GetData<IdentifierClass>((int)Category);
            this.ID = ID.ID;
            Name = ID.Name;

            for (int i = Models.Count - 1; i >= 0; i--)
            {
                Models[i].Init();
            }
        }
    }
}
