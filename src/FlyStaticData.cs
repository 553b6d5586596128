/*
 * Builds the catalogue of flying vehicles and spawns them in the scene. Init fills one category,
 * copies its four items into the flat items list, and then registers prefab sets for those items
 * from separate resource folders. ViewStats finds an item's info by ID and hands it to its
 * category's data, which scales each stat by the category maximum. The create methods instantiate
 * the Game prefab for an ID and return its MotoInfo component; the colour variant also recolours
 * it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Летающие
/// </summary>
public class FlyStaticData : TemplateStaticData
{
    /// <summary>
    /// Категория
    /// </summary>
    public readonly CategoryVehicle Category = CategoryVehicle.FLY;

    public static readonly int CountKinds = System.Enum.GetValues(typeof(FlyKinds)).Length;

    public static readonly int CountCategory = System.Enum.GetValues(typeof(CategoryFly)).Length;

    public static readonly int CountTypePrefabs = System.Enum.GetValues(typeof(PrefabTypeVehicle)).Length;

#region Template.Methods
    /// <summary>
    /// The base is sized by the number of PrefabTypeVehicle values, and each InitPrefabs call in
    /// Init passes one of those values as its slot.
    /// </summary>
    public FlyStaticData()
        : base(CountTypePrefabs)
    {
    }

    /// <summary>
    /// Инициализировать транспорт, включающий в себя модель его и класс, который используется на сцене
    /// </summary>
    protected override void Init(out List<IdentifierClass> itemsList, out List<IdentifierClass> categoryList)
    {
            itemsList = new List<IdentifierClass>(CountKinds);
            categoryList = new List<IdentifierClass>(CountCategory);

                // Category maxima that the stats view divides by: Apache's 80, 130 and 70 become
                // 0.8, 0.8125 and 0.7 of durability, speed and control.
                FlyStatsInfo infoMax = new FlyStatsInfo(1e2f, 160.0f, 100.0f);
                const int c = 3;
                FlyStatsData temp;
                // The order must follow ViewStats, which reads names[0] for health, names[1] for
                // speed and names[2] for control, so c is 3.
                string[] nameStats = new string[c] 
                    {
						StaticData.RUL ? "Прочность" : "Durability", 
						StaticData.RUL ? "Скорость" : "Speed",
						StaticData.RUL ? "Управляемость" : "Control"
                    };
                // Category id 0; each item's ID is its FlyKinds value, and DisplayName is set
                // apart from Name, so the shown text can differ.
                temp = new FlyStatsData(0, infoMax,
                    new FlyStatsInfo[]
                    {
                        new FlyStatsInfo(80, 130, 70, (int)FlyKinds.Apache){ Name = "Apache", DisplayName = "Apoche" },
                        new FlyStatsInfo(100, 160, 90, (int)FlyKinds.CivilHelicopter){ Name = "CivilHelicopter", DisplayName = "Civil" },
                        new FlyStatsInfo(70, 110, 80, (int)FlyKinds.Bath){ Name = "QuadroBath", DisplayName = "Quadro Bath" },
                        new FlyStatsInfo(100, 130, 100, (int)FlyKinds.Jetpack){ Name = "JetPack", DisplayName = "JetPack" }
                    }
                )
                {
                    Name = StaticData.RUL ? "Летающий транспорт" : "Fly vehicles",
                    StatsName = nameStats
                };
                categoryList.Add(temp);
                // itemsList must be filled before the InitPrefabs calls, which receive it with a
                // folder prefix for each prefab kind.
                itemsList.AddRange(temp.Items);

                InitPrefabs((int)PrefabTypeVehicle.Model, itemsList, "Vehicles/Fly/Models/M_", false, true);
                InitPrefabs((int)PrefabTypeVehicle.Game, itemsList, "Vehicles/Fly/Game/", false, true);
                InitPrefabs((int)PrefabTypeVehicle.Wrecked, itemsList, "Vehicles/Fly/Wrecked/W_", false, true);
    }

	/// <summary>
	/// Получить данные о характеристике
	/// </summary>
	/// <param name="ID">Идентификатор транспорта</param>
    public override Stats[] ViewStats(int ID)
    {
        FlyStatsInfo info = GetInfo<FlyStatsInfo>(ID);
        // info.Type picks the category data, so this relies on the item's Type naming its
        // category; the FlyStatsInfo constructor leaves it at int.MinValue.
        return GetData<FlyStatsData>(info.Type).ViewStats(info);
    }
#endregion

    /// <summary>
    /// Создать транспорт по его ID в определённой позиции и с определённым вращением
    /// </summary>
    /// <param name="ID">Идентификатор транспорта</param>
    public MotoInfo CreateGameVehicleByIDAtPosition(int ID, Vector3 pos, Quaternion qua)
    {
        GameObject spawned = GetPrefab(ID, (int)PrefabTypeVehicle.Game);
        GameObject vehicle = Object.Instantiate(spawned, pos, qua) as GameObject;
        if (vehicle == null)
        {
            return null;
        }
        MotoInfo info = vehicle.GetComponent<MotoInfo>();

        // Для теста
        info.AI.enabled = info.Navigation.enabled = false;
        return info;
    }

    /// <summary>
    /// Создать транспорт по его ID в определённой позиции и с определённым вращением с определённым цветом
    /// </summary>
    /// <param name="ID">Идентификатор транспорта</param>
    public MotoInfo CreateGameVehicleByIDAtPositionWithColor(int ID, Vector3 pos, Quaternion qua, Color color)
    {
        // The colour is applied to the spawned instance's Details, not to the prefab.
        MotoInfo info = CreateGameVehicleByIDAtPosition(ID, pos, qua);
        info.Details.SetColor(color);
        
        return info;
    }
}
