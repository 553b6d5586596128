/*
 * Vehicle shop category that loads its identifier data from the vehicle data set for its category,
 * then initializes each model.
 */
using UnityEngine;

[System.Serializable]
public class ShopVehicleCategory : TemplateCategory<ShopVehicle>
{
    public int Category;
    
    public override void Init()
    {
        CategoryVehicle category = (CategoryVehicle)Category;
        // The same integer selects the data set as a CategoryVehicle and is the key passed to
        // GetData.
        Clone(StaticDataObjects.VehicleData(category).GetData<IdentifierClass>(Category));

        for (int i = Models.Count - 1; i >= 0; i--)
        {
            Models[i].Init();
        }
    }
}
