/*
 * Builds a fixed catalogue once, in the constructor. The subclass's Init fills item and category
 * lists, which become arrays, and may call InitPrefabs to register prefab paths per prefab type.
 * GetInfo searches items and GetData searches categories, each with its own one-entry cache of the
 * last hit. GetPrefab resolves a prefab by prefab type first, then by item ID.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class TemplateStaticData : BasicTemplateData
{
    #region Fields

    private Dictionary<int, CategoryPrefabs> PrefabsData;

    private IdentifierClass[] Categories;
    private readonly IdentifierClass[] AllItems;

    /// <summary>
    /// Items and categories have separate caches, so alternating GetInfo and GetData calls don't
    /// evict each other.
    /// </summary>
    private IdentifierClass cacheInfo;
    private IdentifierClass cacheData;

    #endregion

    #region ClassLifeCycles

    public TemplateStaticData(int countTypesPrefab)
    {
        // Must exist before Init is called, because subclasses register prefabs through
        // InitPrefabs from inside Init.
        PrefabsData = new Dictionary<int, CategoryPrefabs>(countTypesPrefab);
        List<IdentifierClass> listItems;
        List<IdentifierClass> listCategories;
        Init(out listItems, out listCategories);
        Categories = listCategories.ToArray();
        AllItems = listItems.ToArray();
    }

    #endregion

    #region Properties

    private int[] m_DataKeys;

    public override int[] DataKeys
    {
        get
        {
            // The same array is reused across calls and refilled on every read, so all callers
            // share one instance.
            if (m_DataKeys == null || m_DataKeys.Length < Categories.Length)
            {
                m_DataKeys = new int[Categories.Length];
            }

            for (int i = 0; i < m_DataKeys.Length; i++)
            {
                m_DataKeys[i] = Categories[i].ID;
            }
            return m_DataKeys;
        }
    }

    #endregion

    #region DataProviderOverrides

    public override T GetInfo<T>(int ID)
    {
        GetDataByCache(ID, AllItems, ref cacheInfo);
        return cacheInfo as T;
    }

    public override T GetData<T>(int ID)
    {
        GetDataByCache(ID, Categories, ref cacheData);
        return cacheData as T;
    }

    /// <summary>
    /// Scans items front to back and reports the item's Type, which TemplateData's constructor sets
    /// to the ID of the category holding the item; no match gives -1 and false.
    /// </summary>
    public bool SubtypeByType(int type, out int subType)
    {
        for (int i = 0; i < AllItems.Length; i++)
        {
            if (AllItems[i].ID == type)
            {
                subType = AllItems[i].Type;
                return true;
            }
        }
        subType = -1;
        return false;
    }

    #endregion

    #region PrefabDataProvider Overrides

    public override GameObject GetPrefab(int id, int type)
    {
        Keys key = new Keys()
        {
            ID = id,
            OtherID = type
        };
        return GetPrefab(key);
    }

    public override GameObject GetPrefab(Keys key)
    {
        CategoryPrefabs data;
        // OtherID selects the prefab type and ID selects the item; an unregistered type yields
        // null.
        if (PrefabsData.TryGetValue(key.OtherID, out data))
        {
            return data.Get(key.ID);
        }
        return null;
    }

    #endregion

    #region Methods

    protected abstract void Init(out List<IdentifierClass> itemsList, out List<IdentifierClass> categoryList);

    /// <summary>
    /// Returns at once when the cached entry already has this ID. Otherwise it scans from the end,
    /// so with duplicate IDs the last entry wins, and a miss sets the cache to null so the caller
    /// returns null.
    /// </summary>
    private void GetDataByCache<T3>(int ID, T3[] array, ref T3 cache) where T3 : IdentifierClass
    {
        if (cache != null && cache.ID == ID)
        {
            return;
        }
        for (int i = array.Length - 1; i >= 0; i--)
        {
            if (array[i].ID == ID)
            {
                cache = array[i];
                return;
            }
        }
        cache = null;
    }

    /// <summary>
    /// A second call with the same type appends its entries to that type's existing array instead
    /// of replacing it. With useName the item's Name is appended to path, so "Weapons/Models/M_"
    /// plus a Name gives the full resource path; otherwise every item shares path itself.
    /// </summary>
    protected void InitPrefabs(int type, List<IdentifierClass> list, string path, bool cache, bool useName = true)
    {
        CategoryPrefabs newPrefabs = new CategoryPrefabs(list.Count);

        IdentifierClass item;
        for (int i = 0; i < newPrefabs.Prefabs.Length; i++)
        {
            item = list[i];
            newPrefabs.Prefabs[i] = new PrefabInfo()
            {
                ID = item.ID,
                Path = path + (useName ? item.Name : string.Empty),
                Cache = cache
            };
        }
        if (PrefabsData.ContainsKey(type))
        {
            List<PrefabInfo> list2 = new List<PrefabInfo>(PrefabsData[type].Prefabs);
            list2.AddRange(newPrefabs.Prefabs);
            PrefabsData[type].Prefabs = list2.ToArray();
        }
        else
        {
            PrefabsData.Add(type, newPrefabs);
        }
    }

    #endregion
}
