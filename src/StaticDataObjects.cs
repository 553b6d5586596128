/*
 * Holds one shared static data catalogue per category and maps vehicle categories to their
 * catalogue through a lookup table.
 */
using System.Collections.Generic;
using UnityEngine;

public class StaticDataObjects {
    public static ClothStaticData Clothes = new ClothStaticData();
    public static WeaponStaticData Weapons = new WeaponStaticData();
    public static CarStaticData Cars = new CarStaticData();
    public static MotoStaticData Moto = new MotoStaticData();
    public static FlyStaticData Fly = new FlyStaticData();

    private static Dictionary<int, BasicTemplateData> m_VehicleData = new Dictionary<int, BasicTemplateData>() {
        { (int)CategoryVehicle.CAR, Cars },
        { (int)CategoryVehicle.MOTORCYCLE, Moto },
        { (int)CategoryVehicle.FLY, Fly }
    };

    public static BasicTemplateData VehicleData(CategoryVehicle cat) {
        return VehicleData((int)cat);
    }

    public static BasicTemplateData VehicleData(int cat) {
        BasicTemplateData temp;
        // Only car, motorcycle and fly are mapped; any other category value returns null.
        return m_VehicleData.TryGetValue(cat, out temp) ? temp : null;
    }
}
