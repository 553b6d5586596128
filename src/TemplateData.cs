/*
 * Groups one category's items with its maximum stats and stamps each item's Type with the category
 * ID, which lets catalogue lookups go from an item to its category. TryGet, Get and the int
 * ViewStats overload all resolve an item by a linear scan of Items.
 */
using UnityEngine;

/// <summary>
/// Базовый класс для любого вида оружия,
/// содержит в себе его характеристики и возможные предметы для использования по категории.
/// </summary>
public abstract class TemplateData : IdentifierClass
{
    #region Fields

    public IdentifierClass MaxStats;

    public IdentifierClass[] Items;

    /// <summary>
    /// Заполнение характеристик для отображения.
    /// </summary>
    public abstract Stats[] ViewStats(IdentifierClass typeWI);

    #endregion

    #region ClassLifeCycles

    public TemplateData(int id, IdentifierClass maxStats, IdentifierClass[] items)
    {
        ID = id;
        MaxStats = maxStats;
        Items = items;
        // Writes into the caller's item objects, so the same items must not be shared by two
        // categories, or the later one overwrites Type.
        for (int i = 0; i < items.Length; i++)
        {
            items[i].Type = id;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Находит характеристики элемента с ID = id и записывает их в info.
    /// </summary>
    public bool TryGet<T>(int id, out T info) where T : class
    {
        // The first match returns true even when the cast to T fails and info is null.
        for (int i = 0; i < Items.Length; i++)
        {
            if (Items[i].ID == id)
            {
                info = Items[i] as T;
                return true;
            }
        }
        info = null;
        return false;
    }

    public T Get<T>(int id) where T : class
    {
        T info;
        TryGet(id, out info);
        return info;
    }

    public Stats[] ViewStats(int id)
    {
        // An unknown id passes null to the abstract ViewStats.
        IdentifierClass gun = Get<IdentifierClass>(id);
        return ViewStats(gun);
    }

    #endregion
}
