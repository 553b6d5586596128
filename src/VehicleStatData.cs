/*
 * Defines the static catalogues for cars and motorcycles. Each Init builds one category whose
 * stats data holds every vehicle entry, registers it as the only category and copies its entries
 * into the items list. It then loads three prefab sets per entry, one per slot index, from the
 * Models, Game and Wrecked resource folders. ViewStats turns an entry's stats into display values
 * through its category data, and MotoStaticData can also spawn a bike from its game prefab with
 * its AI and navigation switched off.
 */
using System.Collections.Generic;

public class CarStaticData : TemplateStaticData
{
    /// <summary>
    /// Each count is the number of values in its enum, read once when the class is first used.
    /// </summary>
    public static readonly int CountKinds = System.Enum.GetValues(typeof(CarsKinds)).Length;
    public static readonly int CountCategory = System.Enum.GetValues(typeof(CategoryCar)).Length;
    public static readonly int CountTypePrefabs = System.Enum.GetValues(typeof(PrefabTypeVehicle)).Length;
    public readonly CategoryVehicle Category;

    /// <summary>
    /// The base receives the number of PrefabTypeVehicle values.
    /// </summary>
    public CarStaticData() : base(CountTypePrefabs) { }

    protected override void Init(out List<IdentifierClass> itemsList, out List<IdentifierClass> categoryList)
    {
        // The capacities come from the enum sizes; the lists still grow if the data holds more
        // entries.
        itemsList = new List<IdentifierClass>(CountKinds);
        categoryList = new List<IdentifierClass>(CountCategory);

        // cInfo is passed to the category's stats data ahead of its entries.
        var cInfo = new CarStatsInfo(100, 160, 100, false, int.MinValue);
        CarStatsData[] categories;
        {
            // StaticData.RUL selects the Russian label over the English one for each of the three
            // stat names and for the category name.
            string[] names = new string[] { StaticData.RUL ? "Прочность" : "Durability", StaticData.RUL ? "Скорость" : "Speed", StaticData.RUL ? "Управляемость" : "Control" };
            categories = new CarStatsData[] {
            new CarStatsData(0, cInfo, new CarStatsInfo(1000, 50, 50, false, 19){ Name = "Tank", DisplayName = "Panzer" },
                               new CarStatsInfo(70, 120, 80, true, 21) { Name = "Van Deliver", DisplayName = "Van Deliver" },
                               new CarStatsInfo(90, 120, 80, true, 22) { Name = "SUV", DisplayName = "SUV" },
                               new CarStatsInfo(70, 120, 80, true, 23) { Name = "Passied", DisplayName = "Passied" },
                               new CarStatsInfo(100, 120, 80, true, 24) { Name = "Not Police", DisplayName = "Not Police" },
                               new CarStatsInfo(70, 120, 80, true, 25) { Name = "Lolvo", DisplayName = "Lolvo" },
                               new CarStatsInfo(70, 120, 80, true, 26) { Name = "Lingo", DisplayName = "Lingo" },
                               new CarStatsInfo(100, 120, 80, true, 27) { Name = "Hot Rod", DisplayName = "Hot Rod" },
                               new CarStatsInfo(70, 120, 80, false, 28) { Name = "Caprise", DisplayName = "Caprise" },
                               new CarStatsInfo(90, 120, 80, false, 29) { Name = "Sport Car", DisplayName = "Sport Car" },
                               new CarStatsInfo(90, 120, 80, false, 30) { Name = "FBR", DisplayName = "FBR" },
                               new CarStatsInfo(80, 120, 80, false, 31) { Name = "Police Retro", DisplayName = "Police Retro" },
                               new CarStatsInfo(500, 120, 80, false, 32) { Name = "Monster Track", DisplayName = "Monster Track" },
                               new CarStatsInfo(150, 120, 80, false, 33) { Name = "Military Jeep", DisplayName = "Military Jeep" },
                               new CarStatsInfo(200, 120, 80, false, 34) { Name = "Fire Engine", DisplayName = "Fire Engine" },
                               new CarStatsInfo(200, 120, 80, false, 35) { Name = "Avenger", DisplayName = "Avenger" })
            {Name = StaticData.RUL ? "Тачки" : "Cars",
                StatsName = names},
        };
        }

        // Only one category exists, so categories[0] is the whole catalogue, and its items keep
        // the order in which they are listed above.
        categoryList.Add(categories[0]);
        itemsList.AddRange(categories[0].Items);
        // Each call fills one slot index from a resource path prefix; slot 2 is the one read from
        // the Game folder, which the spawn methods and the traffic prefab lookup instantiate.
        InitPrefabs(0, itemsList, "Vehicles/Cars/Models/M_", false);
        InitPrefabs(2, itemsList, "Vehicles/Cars/Game/", false);
        InitPrefabs(1, itemsList, "Vehicles/Cars/Wrecked/W_", false);
    }

    public override Stats[] ViewStats(int ID)
    {
        // The entry's Type selects the stats data it belongs to, and that data formats the stats
        // for display.
        var info = GetInfo<CarStatsInfo>(ID);
        return GetData<CarStatsData>(info.Type).ViewStats(info);
    }
}

public class MotoStaticData : TemplateStaticData
{
    public static readonly int CountKinds = System.Enum.GetValues(typeof(MotoKinds)).Length;
    public static readonly int CountCategory = System.Enum.GetValues(typeof(CategoryMoto)).Length;
    public static readonly int CountTypePrefabs = System.Enum.GetValues(typeof(PrefabTypeVehicle)).Length;
    public readonly CategoryVehicle Category = CategoryVehicle.MOTORCYCLE;

    public MotoStaticData() : base(CountTypePrefabs) { }

    protected override void Init(out List<IdentifierClass> itemsList, out List<IdentifierClass> categoryList)
    {
        itemsList = new List<IdentifierClass>(CountKinds);
        categoryList = new List<IdentifierClass>(CountCategory);

        var cInfo = new MotoStatsInfo(100, 160, 100, int.MinValue);
        MotoStatsData[] categories;
        {
            string[] names = new string[] { StaticData.RUL ? "Прочность" : "Durability", StaticData.RUL ? "Скорость" : "Speed", StaticData.RUL ? "Управляемость" : "Control" };
            categories = new MotoStatsData[] {
            new MotoStatsData(0, cInfo, new MotoStatsInfo(80, 130, 70, 5){Name = "Flash A", DisplayName = "Blaze"},
                              new MotoStatsInfo(100, 160, 90, 2){Name = "Flash X Boosted", DisplayName = "Blaze Super Sport"},
                              new MotoStatsInfo(70, 110, 80, 0){Name = "Angry Andy", DisplayName = "Road Scrapper"},
                              new MotoStatsInfo(100, 130, 100, 1){Name = "Very Angry Andy", DisplayName = "Road Scrapper 5000"},
                              new MotoStatsInfo(100, 140, 100, 3){Name = "Dust Invader", DisplayName = "Duster"},
                              new MotoStatsInfo(70, 110, 80, 4){Name = "Jumper", DisplayName = "Last Willy"})
            { Name = StaticData.RUL ? "Байки" : "Bikes",
                StatsName = names}
        };
        }

        // As with cars, the single bike category supplies all items, and the three prefab slots
        // are filled from the Bikes folders.
        categoryList.Add(categories[0]);
        itemsList.AddRange(categories[0].Items);

        InitPrefabs(0, itemsList, "Vehicles/Bikes/Models/M_", false);
        InitPrefabs(2, itemsList, "Vehicles/Bikes/Game/", false);
        InitPrefabs(1, itemsList, "Vehicles/Bikes/Wrecked/W_", false);
    }

    public override Stats[] ViewStats(int ID)
    {
        var info = GetInfo<MotoStatsInfo>(ID);
        return GetData<MotoStatsData>(info.Type).ViewStats(info);
    }

    public MotoInfo CreateGameVehicleByIDAtPosition(int ID, UnityEngine.Vector3 pos, UnityEngine.Quaternion qua)
    {
        // Slot 2 holds the prefab loaded from Vehicles/Bikes/Game/.
        UnityEngine.GameObject go = GetPrefab(ID, 2);
        UnityEngine.GameObject newEngameGo = UnityEngine.GameObject.Instantiate(go, pos, qua);

        if (newEngameGo == null)
            return null;

        MotoInfo info = newEngameGo.GetComponent<MotoInfo>();
        // The spawned bike starts with both its AI and Navigation components disabled; callers
        // enable them when needed.
        info.AI.enabled = info.Navigation.enabled = false;
        return info;
    }

    public MotoInfo CreateGameVehicleByIDAtPositionWithColor(int ID, UnityEngine.Vector3 pos, UnityEngine.Quaternion qua, UnityEngine.Color color)
    {
        MotoInfo info = CreateGameVehicleByIDAtPosition(ID, pos, qua);
        // Same spawn as above, after which the colour is applied through the bike's Details.
        info.Details.SetColor(color);
        return info;
    }
}
