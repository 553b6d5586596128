/*
 * Keeps per-vehicle colour palettes and spawns vehicle prefabs by category and ID. Init must run
 * first: it reads the catalogue of each category through StaticDataObjects.VehicleData and stores,
 * per category, an array with one row per vehicle, each row using the shared default palette. The
 * random spawners and colour lookups read that table. Spawning goes through GetPrefabCarID, which
 * asks the category's catalogue for the prefab slot given by a PrefabTypeVehicle value, and the
 * Create methods instantiate it. Get maps a fixed set of effect names to resource paths and loads
 * the prefab found there.
 */
using System.Collections.Generic;
using UnityEngine;

public class VehiclesMiscStaticData : MonoBehaviour
{
    /// <summary>
    /// Количество категорий машин
    /// </summary>
    public static readonly int CategoryVehicleCount  = System.Enum.GetValues(typeof(CategoryVehicle)).Length;

    /// <summary>
    /// One table row: the vehicle's ID, its category in Type and its name from the catalogue, plus
    /// the palette and the number of its colours that are used.
    /// </summary>
    public class MiscInformationVehicle : IdentifierClass
    {
        public Color32[] Colors;
        public int CountColors;
    }

    /// <summary>
    /// Shared scratch list for GetPrefabsUsedInTraffic, emptied before and after each use.
    /// </summary>
    private static List<GameObject> m_CacheList = new List<GameObject>(100);

    /// <summary>
    /// Maps a category index to that category's rows; only Init fills it, and a category missing
    /// here makes the indexer-based lookups throw KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<int, MiscInformationVehicle[]> vehiclesMisc;

    static VehiclesMiscStaticData()
    {
        // The array built first is replaced by an empty one sized by the category count, and Init
        // writes the car and bike roots into its first two slots.
        MiscVehiclePath = new string[] { PrefabCarRoot, PrefabMotoRoot };
        CountCategoryVehicle = System.Enum.GetValues(typeof(CategoryVehicle)).Length;
        MiscVehiclePath = new string[CountCategoryVehicle];
        vehiclesMisc = new Dictionary<int, MiscInformationVehicle[]>(CountCategoryVehicle);
    }

    public static VehicleInfo CreateRandomVehicle(int category, Vector3 pos = default(Vector3), Quaternion rot = default(Quaternion))
    {
        // Picks uniformly within the given category; Random.Range with ints excludes its upper
        // bound, so every index in data can come up.
        var data = vehiclesMisc[category];
        var item = data[UnityEngine.Random.Range(0, data.Length)];
        return CreateVehicle(category, item.ID, pos, rot);
    }

    public static VehicleInfo CreateRandomVehicle(Vector3 pos = default(Vector3), Quaternion rot = default(Quaternion))
    {
        // Picks a category first and then a vehicle within it, so each category is equally likely
        // whatever its size: with two categories of 16 and 6 entries, each bike comes up 1 time in
        // 12 and each car 1 time in 32.
        int category = UnityEngine.Random.Range(0, CategoryVehicleCount);
        var data = vehiclesMisc[category];
        var item = data[UnityEngine.Random.Range(0, data.Length)];
        return CreateVehicle(category, item.ID, pos, rot);
    }

    public static VehicleInfo CreateVehicle(int category, int type, Vector3 pos = default(Vector3), Quaternion rot = default(Quaternion))
    {
        var categ = (CategoryVehicle)category;
        GameObject go = CreateGameVehicleByID(categ, type, pos, rot);
        // Null when the category has no game prefab for that ID.
        return go == null ? null : go.GetComponent<VehicleInfo>();
    }

    public static VehicleInfo CreateVehicleWithColor(int category, int type, Vector3 pos = default(Vector3), Quaternion rot = default(Quaternion), Color color = default(Color))
    {
        var info = CreateVehicle(category, type, pos, rot);
        if (info != null)
        {
            info.Details.SetColor(color);
        }
        return info;
    }

    public static GameObject[] GetPrefabsUsedInTraffic()
    {
        m_CacheList.Clear();
        var resultList = m_CacheList;
        // Walks each category's stats data and keeps the game prefab (slot 2) of every entry
        // flagged UsedInTraffic; categories with no data or no keys, and entries that are not
        // VehicleStatsInfo, are skipped.
        for(int c = CountCategoryVehicle, i = 0; i < c; ++i)
        {
            var d = StaticDataObjects.VehicleData(i);
            if (d == null)
                continue;

            var keys = d.DataKeys;
            if (keys == null)
                continue;

            for (int k = 0; k < keys.Length; ++k)
            {
                var f = d.GetData<VehicleStatsData>(keys[k]);
                var list = f.Items;
                for (int l = 0; l < list.Length; ++l)
                {
                    var item = list[l] as VehicleStatsInfo;
                    if(item == null || !item.UsedInTraffic)
                        continue;
                    resultList.Add(d.GetPrefab(item.ID, 2));
                }
            }
        }

        // The result is copied out before the shared list is cleared, so later calls do not change
        // the returned array.
        var resArr = resultList.ToArray();
        m_CacheList.Clear();
        return resArr;
    }

    public static void Init()
    {
        // Runs once; later calls return at once even if the catalogues have changed.
        if (isInit)
            return;

        isInit = true;
        MiscVehiclePath[0] = PrefabCarRoot;
        MiscVehiclePath[1] = PrefabMotoRoot;

        // Таблица цветов: каждому транспорту каталога - палитра по умолчанию
        var list = new List<MiscInformationVehicle>();
        for (int category = 0; category < CountCategoryVehicle; category++)
        {
            // The list is reused for each category and copied out by ToArray, so each category
            // gets its own array; a category without data gets an empty one.
            list.Clear();
            var d = StaticDataObjects.VehicleData(category);
            if (d != null)
            {
                var keys = d.DataKeys;
                for (int k = 0; k < keys.Length; ++k)
                {
                    var items = d.GetData<VehicleStatsData>(keys[k]).Items;
                    for (int i = 0; i < items.Length; ++i)
                    {
                        // Every row gets the same DefaultColors array instance, so writing into
                        // one row's Colors changes the palette of all rows.
                        list.Add(new MiscInformationVehicle
                        {
                            ID = items[i].ID,
                            Type = category,
                            Name = items[i].Name,
                            Colors = DefaultColors,
                            CountColors = DefaultColors.Length
                        });
                    }
                }
            }
            vehiclesMisc[category] = list.ToArray();
        }
    }

    /// <summary>
    /// Палитра транспорта по умолчанию
    /// </summary>
    private static readonly Color32[] DefaultColors = new Color32[]
    {
        new Color32(255, 255, 255, 255),
        new Color32(20, 20, 20, 255),
        new Color32(150, 150, 155, 255),
        new Color32(180, 20, 20, 255),
        new Color32(20, 60, 170, 255),
        new Color32(30, 120, 40, 255),
        new Color32(230, 190, 30, 255),
        new Color32(230, 110, 20, 255)
    };

    #region PrefabData
    /// <summary>
    /// Имя в resources vehicles root
    /// </summary>
    public const string PrefabVehiclesRoot = "Vehicles";

    /// <summary>
    /// Имя префаба игровой машины
    /// </summary>
    public const string PrefabCarName = "Car";

    /// <summary>
    /// Имя в resources car models root
    /// </summary>
    public const string PrefabCarRoot = "Cars";

    /// <summary>
    /// Имя в resources moto models root
    /// </summary>
    public const string PrefabMotoRoot = "Bikes";

    private const string VisualEffectsPath = "";
    private const string ColorPath = "Colors/colors";

    /// <summary>
    /// Путь до информации про все машины
    /// </summary>
    public const string InfoCarsPath = "Cars/car_info";

    public const string TrafficInfo = "TrafficInfo";

    /// <summary>
    /// Пути для различных машин
    /// </summary>
    private static readonly string[] MiscVehiclePath;

    public static readonly int CountCars;

    /// <summary>
    /// Предполагаемая длина категории
    /// </summary>
    public static readonly int CountCategoryVehicle;

    private static bool isInit;

    private static Dictionary<string, int> mv;

    /// <summary>
    /// Есть ли у машины цвета
    /// </summary>
    public static bool IsColorByID(int category, int ID)
    {
        // True when Init gave the vehicle a palette with at least one colour; an ID the category
        // does not list counts as 0.
        return CheckColorVehicleByID(category, ID) > 0;
    }

    /// <summary>
    /// Вернет случайный цвет для машины
    /// </summary>
    public static bool GetRandomColorVehicleByID(int category, int ID, out Color color)
    {
        // Uses TryGetValue, so before Init or for an unknown category this returns false with the
        // default Color instead of throwing.
        color = default(Color);
        MiscInformationVehicle[] arr = null;
        if (!vehiclesMisc.TryGetValue(category, out arr))
            return false;
        for (int i = 0; i < arr.Length; ++i)
        {
            if (arr[i].ID == ID)
            {
                int count = arr[i].CountColors;
                if (count == 0)
                    break;
                // Picks among the first CountColors entries, which with the default palette means
                // index 0 to 7.
                color = arr[i].Colors[UnityEngine.Random.Range(0, count)];
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Вернет цвет
    /// </summary>
    public static bool GetColorVehicleByID(int category, int ID, int col, out Color color)
    {
        MiscInformationVehicle[] arr = vehiclesMisc[category];
        for (int i = 0; i < arr.Length; ++i)
        {
            if (arr[i].ID == ID)
            {
                int count = arr[i].CountColors;
                if (count == 0)
                    break;
                // col is used as a direct index into Colors, so it must lie in 0 to CountColors −
                // 1 (0 to 7 with the default palette); on a miss the colour is white, unlike the
                // random variant.
                color = arr[i].Colors[col];
                return true;
            }
        }
        color = Color.white;
        return false;
    }

    /// <summary>
    /// Сколько цветов доступно для машины
    /// </summary>
    public static int CheckColorVehicleByID(int category, int ID)
    {
        // Linear scan by ID; returns 0 for an ID the category does not list.
        MiscInformationVehicle[] arr = vehiclesMisc[category];
        for(int i = 0; i < arr.Length; ++i)
        {
            if (arr[i].ID == ID)
                return arr[i].CountColors;
        }
        return 0;
    }

    /// <summary>
    /// Создать игровой префаб по ключу
    /// </summary>
    public static GameObject CreateGameVehicleByID(Keys key)
    {
        // Keys carry the category in OtherID and the vehicle ID in ID.
        GameObject go = GetPrefabCarID((CategoryVehicle)key.OtherID, key.ID, PrefabTypeVehicle.Game);

        // Instantiates only when the catalogue returned a prefab; otherwise null is passed back.
        if (go != null)
            go = UnityEngine.Object.Instantiate(go);

        return go;
    }

    /// <summary>
    /// Создать игровой префаб
    /// </summary>
    public static GameObject CreateGameVehicleByID(CategoryVehicle category, int id)
    {
        GameObject go = GetPrefabCarID(category, id, PrefabTypeVehicle.Game);

        if (go != null)
            go = UnityEngine.Object.Instantiate(go);

        return go;
    }

    /// <summary>
    /// Создать игровой префаб в позиции
    /// </summary>
    public static GameObject CreateGameVehicleByID(CategoryVehicle category, int id, Vector3 pos, Quaternion rot)
    {
        GameObject go = GetPrefabCarID(category, id, PrefabTypeVehicle.Game);

        if (go != null)
            go = UnityEngine.Object.Instantiate(go, pos, rot);

        return go;
    }

    /// <summary>
    /// Создать любой префаб по категории, id, префабу !нужно удалить самостоятельно!
    /// </summary>
    public static GameObject CreateInstanceVehicleByID(CategoryVehicle category, int id, PrefabTypeVehicle prefabType)
    {
        GameObject go = GetPrefabCarID(category, id, prefabType);

        if (go != null)
            go = UnityEngine.Object.Instantiate(go);

        return go;
    }

    /// <summary>
    /// Получить информацию о префабе по ключу
    /// </summary>
    public static GameObject GetPrefabCarID(Keys key, PrefabTypeVehicle prefabType = PrefabTypeVehicle.Game)
    {
        return GetPrefabCarID((CategoryVehicle)key.OtherID, key.ID, prefabType);
    }

    /// <summary>
    /// Получить информацию о префабе
    /// </summary>
    public static GameObject GetPrefabCarID(int category, int id, PrefabTypeVehicle prefabType = PrefabTypeVehicle.Game)
    {
        return GetPrefabCarID((CategoryVehicle)category, id, prefabType);
    }

    /// <summary>
    /// Получить информацию о префабе
    /// </summary>
    public static GameObject GetPrefabCarID(CategoryVehicle category, int id, PrefabTypeVehicle prefabType = PrefabTypeVehicle.Game)
    {
        // The PrefabTypeVehicle value is passed to GetPrefab as the slot index.
        GameObject go = StaticDataObjects.VehicleData(category).GetPrefab(id, (int)prefabType);
        return go;
    }

    public static GameObject Get(string indexer)
    {
        // Resolves the name through GetPath; the as-cast yields null if the loaded asset is not a
        // GameObject.
        return Resources.Load(GetPath(indexer)) as GameObject;
    }

    private static string GetPath(string name)
    {
        string path = string.Empty;
        // Names are matched exactly and case-sensitively; for example "wheelSlipAsphalt" starts
        // lower-case while "CarEngineFire" does not.
        switch (name)
        {
            case "wheelSlipAsphalt":
                path = "Vehicles/Cars/VisualEffects/WheelSlipAsphalt";
                break;
            case "CarEngineFire":
                path = "Vehicles/Cars/VisualEffects/CarEngineFire";
                break;
            case "WreckVehicleEngineFire":
                path = "Vehicles/Cars/VisualEffects/WreckVehicleEngineFire";
                break;
            case "CarEngineSmoke":
                path = "Vehicles/Cars/VisualEffects/CarEngineSmoke";
                break;

            case "Explosion":
                path = "Game/VisualEffects/Explosion";
                break;
            case "RocketExplosion":
                path = "Game/VisualEffects/RocketExplosion";
                break;
            case "Sparks":
                path = "Game/VisualEffects/Sparks";
                break;
            case "Contact Sparkles":
                path = "Game/VisualEffects/Contact Sparkles";
                break;

            default:
                path = string.Empty;
                // An unknown name is reported with the analytics flag set and yields an empty
                // path.
                EditorDebugError.AnyError(typeof(PrefabsData), "GetPath's name not exist. If Cars, check \"public const int CountCars\"", true);
                break;
        }
        return path;
    }
    #endregion
}
