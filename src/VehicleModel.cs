/*
 * Model for a vehicle whose integer Category is cast to CategoryVehicle to pick the static-data
 * source for stats, info and prefab. Init copies the identifying data looked up by Type, GetObject
 * instantiates a fresh copy of the prefab, and GetCount always reports an empty string.
 */
using System;
using UnityEngine;


public class VehicleModel : Model
{
    public Int32 Category;

    override public Stats[] ViewStats()
    {
        CategoryVehicle category = (CategoryVehicle)Category;

        return StaticDataObjects.VehicleData(category).ViewStats(ID);
    }

    override public GameObject GetObject()
    {
        GameObject prefab;

        switch ((CategoryVehicle)Category)
        {
            case CategoryVehicle.CAR:
                prefab = StaticDataObjects.Cars.GetPrefab(ID, 0);
                break;
            case CategoryVehicle.MOTORCYCLE:
                prefab = StaticDataObjects.Moto.GetPrefab(ID, 0);
                break;
            // Categories other than car and motorcycle have no prefab, so GetObject returns null
            // for them.
            default:
                prefab = null;
                break;
        }

        return (prefab == null) ? null : UnityEngine.Object.Instantiate<GameObject>(prefab);
    }

    override public String GetCount()
    {
        return String.Empty;
    }

    override public void Init()
    {
        CategoryVehicle category = (CategoryVehicle)Category;

        IdentifierClass data = StaticDataObjects.VehicleData(category).GetInfo<IdentifierClass>(Type);

        Clone(data);
    }
}
