/*
 * Holds one player's saved state: int-keyed dictionaries for weapons, cars, clothes, missions and
 * timers, clamped counters and volumes, and two version strings. Each counter is written through a
 * setter that clamps it between zero and its static maximum, so out-of-range values are cut down
 * rather than rejected. The private version helpers compare dot-separated numeric strings part by
 * part. CheckVersionEquals and EqualsPrevAndCurrentVersions build on CheckWithCurrentVersion,
 * which compares against VersionGame.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Данные игрока
/// </summary>
public class PlayerData
{
    /// <summary>
    /// These are declared without initializers, so the dictionaries stay null until something
    /// assigns them.
    /// </summary>
    public Dictionary<int, int> ChosedWeapons,
                                ChosedSkinWeapons,
                                OpenedWeapons,
                                CountAmmoWeapons;

    public Dictionary<int, List<int>> OpenedSkinWeapons;

    public Dictionary<int, int> CarTypes,
                                CarSkins,
                                CompletedMissions,
                                Clothes,
                                ClothesOnHero;

    public Dictionary<int, long> QuestGiverTimers;
    public int CurrentWeapon;

    private int countHealthPackage;
    private int countArmorPackage;
    private int countRepairKit;
    private float currentHealth;
    private float currentArmor;
    private int money;
    private int gems;
    private int carCountCap;
    private int clothesCountCap;
    private int shareCount;
    private float sound;
    private float music;

    /// <summary>
    /// Three dot-separated parts, matching the default countSeparate of 3 that CheckVersionEquals
    /// relies on.
    /// </summary>
    private const string v1_0_14 = "1.0.14";

    public float Sound
    {
        get { return sound; }
        // Clamps to 0..1: 1.3 is stored as 1 and -0.2 as 0. NaN fails both comparisons and is
        // stored unchanged.
        set { sound = value > 1f ? 1f : value < 0f ? 0f : value; }
    }
    public float Music
    {
        get { return music; }
        set { music = value > 1f ? 1f : value < 0f ? 0f : value; }
    }

    public int ShareCount
    {
        get { return shareCount; }
        // Clamps to 0..3, so setting 5 shares stores 3.
        set { shareCount = value > MaxShareCount ? MaxShareCount : value < 0 ? 0 : value; }
    }
    public int CountHealthPackage
    {
        get { return countHealthPackage; }
        // Each kit count is kept within 0..999.
        set { countHealthPackage = value > MaxInAppPackage ? MaxInAppPackage : value < 0 ? 0 : value; }
    }
    public int CountArmorPackage
    { 
        get { return countArmorPackage; }
        set { countArmorPackage = value > MaxInAppPackage ? MaxInAppPackage : value < 0 ? 0 : value; } 
    }
    public int CountRepairKit
    { 
        get { return countRepairKit; }
        set { countRepairKit = value > MaxInAppPackage ? MaxInAppPackage : value < 0 ? 0 : value; } 
    }

    public float CurrentHealth
    {
        get { return currentHealth; }
        // The int maximum of 100 converts to float for the comparison, so 150.5 becomes 100.
        set { currentHealth = value > MaxPlayerHealth ? MaxPlayerHealth : value < 0 ? 0 : value; }
    }
    public float CurrentArmor
    {
        get { return currentArmor; }
        set { currentArmor = value > MaxPlayerArmor ? MaxPlayerArmor : value < 0 ? 0 : value; }
    }

    public int Money
    {
        get { return money; }
        set { money = value > MaxMoney ? MaxMoney : value < 0 ? 0 : value; }
    }
    public int Gems
    {
        get { return gems; }
        set { gems = value > MaxGems ? MaxGems : value < 0 ? 0 : value; }
    }

    public string VersionGame { get; set; }
    public string PrevVersionGame { get; set; }

    /// <summary>
    /// Максимальное здоровье игрока
    /// </summary>
    public static readonly int MaxPlayerHealth = 100;
    /// <summary>
    /// Максимальная броня игрока
    /// </summary>
    public static readonly int MaxPlayerArmor = 100;
    /// <summary>
    /// Максимальное кол-во репостов
    /// </summary>
    public static readonly int MaxShareCount = 3;
    /// <summary>
    /// Максимальное кол-во денег
    /// </summary>
    public static readonly int MaxMoney = 99999999;
    /// <summary>
    /// Максимальное кол-во гемов
    /// </summary>
    public static readonly int MaxGems = 99999;
    /// <summary>
    /// Максимальное кол-во караппов/аптечек
    /// </summary>
    public static readonly int MaxInAppPackage = 999;
    /// <summary>
    /// Массив идентификаторов оружий
    /// </summary>
    private static readonly int[] WeaponIDs = new int[] { 0, 1, 2, 3, 4, 5 };

    /// <summary>
    /// Only health of exactly zero is restored to 100; a new instance starts with currentHealth 0,
    /// so this also fills in health for fresh data.
    /// </summary>
    public void FilterData()
    {
        if (CurrentHealth == 0)
        {
            CurrentHealth = MaxPlayerHealth;
        }
    }

    [Obsolete("TGA3 1.0.14")]
    private void RestoreWeaponsIDs()
    {
        // Parts compare as integers, so "1.0.014" also counts as equal to 1.0.14.
        if (!CheckVersionEquals(v1_0_14))
        {
            return;
        }
    }

    /// <summary>
    /// Проверить версию
    /// </summary>
    /// <param name="str1">Первая версия</param>
    /// <param name="str2">Вторая версия</param>
    /// <param name="countSeparate">Количество разделителей</param>
    /// <returns>0 - Версии равны | 1 - Первая версия больше второй | -1 - Вторая версия больше первой | -2 - Версии несравнимы</returns>
    private int CheckVersion(string str1, string str2, int countSeparate = 3)
    {
        // Не используемый тег при проверке
        int retNumb = -2;
        // -2 marks an incomparable pair; a negative countSeparate or an empty string gets it at
        // once.
        if (countSeparate < 0 || String.IsNullOrEmpty(str1) || String.IsNullOrEmpty(str2))
        {
            return retNumb;
        }
        string[] mainStr = str1.Split('.');
        // countSeparate is a minimum number of parts, not separators: with the default 3, "1.0" is
        // rejected here.
        if (mainStr.Length < countSeparate)
        {
            return retNumb;
        }
        string[] secondStr = str2.Split('.');
        if (secondStr.Length < countSeparate) 
        {
            return retNumb;
        }
        if (mainStr.Length != secondStr.Length)
        {
            return retNumb;
        }
        // Передан верный сеттинг для проверки версий. Сбрасываем тег в ноль
        retNumb = 0;
        int main, second;
        // The first differing part decides, and it compares numbers: "1.2.0" against "1.10.0"
        // gives -1 because 2 < 10.
        for (int numb = 0; numb < mainStr.Length; numb++)
        {
            // An unparsable part gives -2 only if the loop reaches it: "2.0.x" against "1.0.0"
            // returns 1 at the first part.
            if (!Int32.TryParse(mainStr[numb], out main) || !Int32.TryParse(secondStr[numb], out second))
            {
                return -2;
            }
            if (main > second)
            {
                retNumb = 1;
            }
            else if (main < second)
            {
                retNumb = -1;
            }
            if (retNumb != 0)
            {
                return retNumb;
            }
        }
        // Версии были равны
        return retNumb;
    }

    /// <summary>
    /// Проверить версию с текущей версией
    /// </summary>
    private int CheckWithCurrentVersion(string str1, int countSeparate = 3)
    {
		if (String.IsNullOrEmpty(VersionGame))
        {
            return -2;
        }
        // str1 is passed first, so 1 means str1 is newer than VersionGame.
        return CheckVersion(str1, VersionGame, countSeparate);
    }

    /// <summary>
    /// Проверить версию с текущей версией
    /// </summary>
    private bool CheckVersionEquals(string str1)
    {
        return CheckWithCurrentVersion(str1) == 0;
    }

    /// <summary>
    /// Сравнить предыдущую версию с текущей
    /// </summary>
    private bool EqualsPrevAndCurrentVersions()
    {
        // A null or empty PrevVersionGame yields -2, and so false.
        return CheckVersionEquals(PrevVersionGame);
    }
}
