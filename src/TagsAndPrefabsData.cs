using System;
using UnityEngine;

/// <summary>
/// Содержит все используемые теги для проекта
/// </summary>
public class TagsData
{
    // Player tags
    public const string PlayerTag = "Player",
                        WreckTag = "Wreck";
    // Raycast collider tags
    public const string Concrete = "Concrete",
                        Metal = "Metal",
                        Wood = "Wood",
                        Untagged = "Untagged";
}

/// <summary>
/// Содержит все используемые префабы для проекта.
/// <para>Получение через hash table, так как код читабельней.</para>
/// <para>Раньше в каждом классе был свой мануальный метод для инициализации конкретного префаба.</para>
/// <para>Пример: GameObject model = Resources.Load("Prefab/Model") as GameObject;</para>
/// <para>GameObject model = PrefabsData.Get("Model");</para>
/// </summary>
public class PrefabsData
{
    public const string GemsCash = "GemsCash",
        // Kits
            TakenFlyView = "TakenFlyView",
                        FirstAidModelKit = "FirstAidKit",
                        ArmorModelKit = "ArmorKit",
                        RepairModelKit = "RepairKit",
                        MoneyModel = "Money",
                        DefaultTriggerZone = "DefaultTriggerZone",
                        DefaultPickup = "DefaultPickup",
                        KitPickup = "KitPickup",
                        WeaponPickup = "WeaponPickup";

    /// <summary>
    /// Получить префаб по имени
    /// </summary>
    public static GameObject Get(string indexer)
    {
        return Resources.Load(GetPath(indexer)) as GameObject;
    }

    /// <summary>
    /// Получить имя для получения префаба по нужному пути
    /// </summary>
    private static string GetPath(string name)
    {
        string str;
        switch (name)
        {
            case "AIUnit": str = "Prefab/AIUnit"; break;
            case "SliderHP": str = "Prefab/SliderHP"; break;
            case "MiniGame": str = "Prefab/MiniGame"; break;
            case "CheckPoint": str = "Prefab/MiniMisCheckPoint"; break;
            case "TargetMarker": str = "Prefab/Targeter"; break;
            case "CheckPointArrow": str = "Prefab/CheckPointArrow"; break;
            
            case "IconMiniMap": str = "Map/IconMiniMap"; break;
            case "IconMap": str = "Map/IconMap"; break;
            
            case TakenFlyView: str = "Prefab/TakenFlyView"; break;
            case FirstAidModelKit: str = "Model/Kit/FirstAidKit"; break;
            case ArmorModelKit: str = "Model/Kit/ArmorKit"; break;
            case RepairModelKit: str = "Model/Kit/RepairKit"; break;
            case MoneyModel: str = "Model/Money"; break;

            case DefaultTriggerZone: str = "Triggers/DefaultTriggerZone"; break;
            case DefaultPickup: str = "Triggers/DefaultPickup"; break;
            case KitPickup: str = "Triggers/KitPickup"; break;
            case WeaponPickup: str = "Triggers/WeaponPickup"; break;
			case "Icon": str = "Map/Icon"; break;
            case "QuestGiverNPC_0": str = "NPC/Prefabs/QuestGiverNPC_0"; break;

            default: str = String.Empty; EditorDebugError.AnyError(typeof(PrefabsData), "GetPath's name not exist. If Cars, check \"public const int CountCars\"", true); break;
        }
        return str;
    }
}
