/*
 * Keeps the game's sprite lookup tables, filled from serialized lists and arrays, and answers
 * queries by string key, kit type, shop type, weapon kind or category, bonus type and lootbox
 * type. Generic base classes pair a key with a sprite and search with a subclass-supplied Compare,
 * while SpriteData, a MonoSingleton, holds one table per key kind. Lookups are linear scans; a
 * miss gives null for single sprites and a shared empty container for weapon, bonus and lootbox
 * entries.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs an on and an off sprite; Get(true) returns the on sprite and Get(false) the off one.
/// </summary>
public class SwitchSprites
{
    public Sprite spriteOn;
    public Sprite spriteOff;

    public Sprite On { get { return spriteOn; } }
    public Sprite Off { get { return spriteOff; } }

    public Sprite Get(bool state)
    {
        return state ? spriteOn : spriteOff;
    }
}

/// <summary>
/// Adds a key of type T to an on/off pair so arrays of these can be searched by that key.
/// </summary>
public class SwitchSpritesByType<T> : SwitchSprites
{
    public T type;
}

[System.Serializable]
public class SpriteElement<T>
{
    public T Name;
    public Sprite Sprite;
}

[System.Serializable]
public class SpriteArrayByString : SpriteArrayBase<string, SpriteElementByString>
{
    protected override bool Compare(string elem1, string elem2)
    {
        return elem1 == elem2;
    }
}

[System.Serializable]
public class SpriteListByString : SpriteListBase<string, SpriteElementByString>
{
    protected override bool Compare(string elem1, string elem2)
    {
        return elem1 == elem2;
    }
}

[System.Serializable]
public class SpriteElementByString : SpriteElement<string> { }

/// <summary>
/// Subclasses supply only key equality; the search walks from the last element to the first, so
/// with duplicate keys the later entry wins, and a missing key gives null.
/// </summary>
public abstract class SpriteArrayBase<T, T2> where T2 : SpriteElement<T>
{
    [SerializeField]
    protected T2[] m_SpriteCollection = null;

    public Sprite GetSpriteByName(T name )
    {
        for(int i = m_SpriteCollection.Length-1; i >= 0; i--)
        {
            if(Compare(m_SpriteCollection[i].Name, name))
            {
                return m_SpriteCollection[i].Sprite;
            }
        }

        return null;
    }

    protected abstract bool Compare(T elem1, T elem2);
}

/// <summary>
/// Same reverse search as SpriteArrayBase but over a List, so the last duplicate key wins.
/// </summary>
public abstract class SpriteListBase<T, T2> where T2 : SpriteElement<T>
{
    [SerializeField]
    List<T2> m_SpriteCollection = null;

    public Sprite GetSpriteByName(T name)
    {
        for (int i = m_SpriteCollection.Count - 1; i >= 0; i--)
        {
            if (Compare(m_SpriteCollection[i].Name, name))
            {
                return m_SpriteCollection[i].Sprite;
            }
        }

        return null;
    }

    protected abstract bool Compare(T elem1, T elem2);
}


[System.Serializable]
public class SpriteElementByInt : SpriteElement<int> { }

[System.Serializable]
public class SpriteListByInt : SpriteListBase<int, SpriteElementByInt>
{
    protected override bool Compare(int elem1, int elem2)
    {
        return elem1 == elem2;
    }
}

/// <summary>
/// Holds sprites under several key kinds, each in its own serialized table, and is reached as
/// MonoSingleton&lt;SpriteData&gt;.I.
/// </summary>
public class SpriteData : MonoSingleton<SpriteData>
{
    [SerializeField]
    List<SpriteElementByString> m_CommonSprites = null;
   
    #region Keys

    /// <summary>
    /// Keys into m_CommonSprites; each named property below reads the sprite stored under one of
    /// them.
    /// </summary>
    public const string NAME_AD_VIDEO = "Ad_Video";
    public const string NAME_RESTART_BUTTON = "Restart_Button";
    public const string NAME_HEALTH_ICON = "Health";
    public const string NAME_ARMOR_ICON = "Armor";
    public const string NAME_AMMO_ICON = "Ammo";
    public const string NAME_MONEY_ICON = "Money";
    public const string NAME_MONEYPICKUP_ICON = "MoneyPickup";
    public const string NAME_GEMS_ICON = "Gems";
    public const string NAME_HOUSE_ICON = "House";

    #endregion

    /// <summary>
    /// Scans from the end, as the setter's lookup does, so reading and writing both act on the last
    /// entry with a given name.
    /// </summary>
    Sprite GetCommonSpriteByString(string name)
    {
        for (int i = m_CommonSprites.Count - 1; i >= 0; i--)
        {
            if (m_CommonSprites[i].Name == name)
            {
                return m_CommonSprites[i].Sprite;
            }
        }

        return null;
    }

    SpriteElementByString GetCommonElementByString(string name)
    {
        for (int i = m_CommonSprites.Count - 1; i >= 0; i--)
        {
            if (m_CommonSprites[i].Name == name)
            {
                return m_CommonSprites[i];
            }
        }

        return null;
    }

    public Sprite this[string key]
    {
        get {
            return GetCommonSpriteByString(key);
        }
        // Assigning replaces the sprite of the last matching entry, or appends an entry when the
        // key is absent, e.g. setting "Gems" on a table without it adds one element.
        set
        {
            var elem = GetCommonElementByString(key);

            if(elem == null)
            {
                m_CommonSprites.Add ( new SpriteElementByString() { Name = key, Sprite = value });
            }
            else
            {
                elem.Sprite = value;
            }
        }
    }

    /// <summary>
    /// AD Video for rewarding
    /// </summary>

    public Sprite AdVideoWatch { get { return this[NAME_AD_VIDEO]; } }    

    public Sprite Restart { get { return this[NAME_RESTART_BUTTON]; } }

    public Sprite Health  { get { return this[NAME_HEALTH_ICON]; } }

    public Sprite Armor { get { return this[NAME_ARMOR_ICON]; } }

    public Sprite Money { get { return this[NAME_MONEY_ICON]; } }

    public Sprite MoneyPickup { get { return this[NAME_MONEYPICKUP_ICON]; } }

    public Sprite Gems { get { return this[NAME_GEMS_ICON]; } }

    public Sprite House { get { return this[NAME_HOUSE_ICON]; } }

    public Sprite Ammo { get { return this[NAME_AMMO_ICON]; } }

    [System.Serializable]
    class KitSprite : SpriteElement<TypeKit> { }

    [SerializeField]
    KitSprite[] m_KitSprites = null;

    public Sprite FirstAidKit { get { return GetKit(TypeKit.FirstAid); } }

    public Sprite ArmorKit { get { return GetKit(TypeKit.Armor); } }

    public Sprite RepairKit { get { return GetKit(TypeKit.Repair); } }

    /// <summary>
    /// Scans from the start, unlike the common sprites, so the first entry of a kit type wins; null
    /// when none matches.
    /// </summary>
    public Sprite GetKit(TypeKit type)
    {
        for(int i = 0; i < m_KitSprites.Length; i++)
        {
            if(m_KitSprites[i].Name == type)
            {
                return m_KitSprites[i].Sprite;
            }
        }

        return null;
    }

    [System.Serializable]
    class SpriteElementByShopTag : SpriteElement<ShopType> { }

    [System.Serializable]
    class SpriteListByShopTag : SpriteListBase<ShopType, SpriteElementByShopTag>
    {
        protected override bool Compare(ShopType elem1, ShopType elem2)
        {
            return elem1 == elem2;
        }
    }

    [SerializeField]
    SpriteListByShopTag m_Shops = null;

    /// <summary>
    /// Uses the list's reverse search; null when the shop type has no entry.
    /// </summary>
    public Sprite GetShopSprite(ShopType type)
    {
        return m_Shops.GetSpriteByName(type);
    }

    protected override void Validate()
    {

    }

    Sprite LogError()
    {
        return null;
    }

    #region New Code

    /// <summary>
    /// The int overload casts straight to WeaponsKinds, so the number must be the enum's underlying
    /// value.
    /// </summary>
    public Sprite GetCategoryWeaponSpriteByKind(int type)
    {
        return GetCategoryWeaponSpriteByKind((WeaponsKinds)type);
    }

    public Sprite GetCategoryWeaponSpriteByKind(WeaponsKinds type)
    {    
        for (int i = 0; i < m_WeaponsSprites.Length; i++)
        {
            if (m_WeaponsSprites[i].type == type)
            {
                return m_WeaponsSprites[i].CategorySprite;
            }
        }

        return null;
    }

    public Sprite GetCategoryWeaponSprite(int type)
    {
        return GetCategoryWeaponSprite((WeaponsSubTypes)type);
    }

    /// <summary>
    /// Several weapon kinds can share a category; the first entry in that category supplies its
    /// sprite.
    /// </summary>
    public Sprite GetCategoryWeaponSprite(WeaponsSubTypes type)
    {
        for (int i = 0; i < m_WeaponsSprites.Length; i++)
        {
            if (m_WeaponsSprites[i].Category == type)
            {
                return m_WeaponsSprites[i].CategorySprite;
            }
        }

        return null;
    }

    /// <summary>
    /// State = 0 is Normal Sprite ( Not Select ). State == 1 equal Select sprite
    /// </summary>
    public Sprite GetWeaponSprite( WeaponsKinds type, bool state )
    {
        // First matching kind wins; Get then picks the selected or the normal sprite.
        for (int i = 0; i < m_WeaponsSprites.Length; i++)
        {
            if (m_WeaponsSprites[i].type == type)
            {
                return m_WeaponsSprites[i].Get(state);
            }
        }

        return null;
    }

    /// <summary>
    /// A miss returns m_Empty, the same instance for every missing kind, holding default fields and
    /// null sprites.
    /// </summary>
    public WeaponSprites GetWeaponSpriteInfo(WeaponsKinds type)
    {
        for (int i = 0; i < m_WeaponsSprites.Length; i++)
        {
            if (m_WeaponsSprites[i].type == type)
            {
                return m_WeaponsSprites[i];
            }
        }

        LogError();

        return m_Empty;
    }

    WeaponSprites m_Empty = new WeaponSprites();

    /// <summary>
    /// The enum is compared as an int through IIntType so one search serves both bonus and lootbox
    /// arrays; a miss yields m_EmptyIconContainer, whose On and Off are null.
    /// </summary>
    public SwitchSprites GetIconByBonusType(BonusTypes type)
    {
        var icon = GetIconAtArray(m_BonusIcons, (int)type);
        return icon == null ? m_EmptyIconContainer : icon as SwitchSprites;
    }

    /// <summary>
    /// An unknown type gives a null sprite from the empty container rather than an exception.
    /// </summary>
    public Sprite GetIconByLootboxType(LootboxType type, bool state)
    {
        return GetIconByLootboxType(type).Get(state);
    }

    SwitchSprites m_EmptyIconContainer = new SwitchSprites();

    public SwitchSprites GetIconByLootboxType(LootboxType type)
    {
        var icon = GetIconAtArray(m_LootboxIcons, (int)type);
        return icon == null ? m_EmptyIconContainer : icon as SwitchSprites;
    }

    /// <summary>
    /// BonusIcons[] and LootboxIcons[] are passed as IIntType[], which C# array covariance allows
    /// for class elements; the first element with a matching int wins.
    /// </summary>
    IIntType GetIconAtArray(IIntType[] array, int type)
    {
        for(int i = 0; i < array.Length; i++)
        {
            if(type == array[i].GetTypeInt())
            {
                return array[i];
            }
        }

        return null;
    }

    interface IIntType
    {
        int GetTypeInt();
    }

    /// <summary>
    /// Public because GetWeaponSpriteInfo returns it; adds a category and its sprite to a weapon
    /// kind's normal and selected sprites.
    /// </summary>
    [System.Serializable]
    public class WeaponSprites : SwitchSpritesByType<WeaponsKinds>
    {
        public WeaponsSubTypes Category;
        public Sprite CategorySprite;
    }

    [System.Serializable]
    class BonusIcons : SwitchSpritesByType<BonusTypes>, IIntType
    {
        public int GetTypeInt()
        {
            return (int)type;
        }
    }

    [SerializeField]
    BonusIcons[] m_BonusIcons = null;

    [System.Serializable]
    class LootboxIcons : SwitchSpritesByType<LootboxType>, IIntType
    {
        public int GetTypeInt()
        {
            return (int)type;
        }
    }


    [SerializeField]
    WeaponSprites[] m_WeaponsSprites = null;

    [SerializeField]
    LootboxIcons[] m_LootboxIcons = null;

    #endregion
}
