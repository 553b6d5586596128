/*
 * Describes every weapon in the main menu. Init flattens WeaponDataInit's categories into items
 * and registers three prefab sets per item. Skin lookups load materials from Resources by built
 * path. ViewStats resolves an item, then its category through the item's Type, and lets the
 * category format the stats.
 */
using UnityEngine;
using System;

/// <summary>
/// Список всех предметов главного меню.
/// </summary>
public class WeaponStaticData : TemplateStaticData
{
    /// <summary>
    /// Enum value counts, used only as initial capacities here.
    /// </summary>
    public static readonly int CountKinds = Enum.GetValues(typeof(WeaponsKinds)).Length;

    public static readonly int CountSubtypes = Enum.GetValues(typeof(WeaponsSubTypes)).Length;

    public static readonly int CountTypePrefabs = Enum.GetValues(typeof(TypePrefab)).Length;

    /// <summary>
    /// The number of prefab types sizes the prefab dictionary up front.
    /// </summary>
    public WeaponStaticData() :
        base(CountTypePrefabs)
    {
    }

    public Material GetSkinMaterial(int skinID)
    {
        return Resources.Load("Weapons/Skins/" + "Skin" + skinID) as Material;
    }

    public Material GetSkinMaterial(string name, WeaponsKinds kind, int skinID)
    {
        // The atlas index is 1 for M134 and 0 otherwise, so skin 3 on an M134 loads
        // "Weapons/Skins/Skin3_Atlas1".
        int indFile = (kind == WeaponsKinds.M134) ? 1 : 0;
        return Resources.Load("Weapons/Skins/" + "Skin" + skinID + "_Atlas" + indFile) as Material;
    }

    #region Base
    /// <summary>
    /// Построение иерархии характеристик
    /// </summary>
    protected override void Init(out System.Collections.Generic.List<IdentifierClass> itemsList, out System.Collections.Generic.List<IdentifierClass> categoryList)
    {
        itemsList = new System.Collections.Generic.List<IdentifierClass>(CountKinds);
        categoryList = new System.Collections.Generic.List<IdentifierClass>(CountSubtypes);
        WeaponData[] weaponsCharecteristicsArray = WeaponDataInit.Get();
        foreach (var wkd in weaponsCharecteristicsArray)
        {
            // Every item must be a FullWeaponInfo with a non-null Info, or this loop throws.
            foreach (var i in wkd.Items)
            {
                var tmp = i as FullWeaponInfo;
                (tmp.Info as IdentifierClass).Clone(i);
            }
            itemsList.AddRange(wkd.Items);
        }
        categoryList.AddRange(weaponsCharecteristicsArray);
        // Game prefabs are registered with caching off, while Model and View are registered with
        // caching on and share the same path prefix.
        InitPrefabs((int)TypePrefab.Game, itemsList, "Weapons/Game/", false);
        InitPrefabs((int)TypePrefab.Model, itemsList, "Weapons/Models/M_", true);
        InitPrefabs((int)TypePrefab.View, itemsList, "Weapons/Models/M_", true);
    }

    /// <summary>
    /// Заполнение характеристик меню хар-ки оружия
    /// </summary>
    public Stats[] ViewStats(WeaponsKinds elem)
    {
        return ViewStats((int)elem);
    }

    public override Stats[] ViewStats(int elem)
    {
        // Throws if elem matches no item, because gun is null; gun.Type selects the category.
        FullWeaponInfo gun = GetInfo<FullWeaponInfo>(elem);
        return GetData<WeaponData>(gun.Type).ViewStats(gun);
    }

    public WeaponsSubTypes SubtypeByType(WeaponsKinds kind)
    {
        WeaponsSubTypes sub;
        int subtype;
        // Kinds that are not in the catalogue map to NONE.
        bool re = SubtypeByType((int)kind, out subtype);
        if (re)
        {
            sub = (WeaponsSubTypes)subtype;
        }
        else
        {
            sub = WeaponsSubTypes.NONE;
        }
        return sub;
    }

    #endregion
}
