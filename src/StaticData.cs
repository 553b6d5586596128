/*
 * Keeps the player's progress in the static PD object and persists it through a registry of named
 * records. Each record pairs a load callback, which parses a stored string into a PD field, with a
 * save callback, which turns that field back into a string. Storage goes to PlayerPrefs by
 * default. PartialOverridesDefault can install another loader or saver, and OverrideLoadPlayerData
 * can replace the whole load step. The static constructor builds PD and the records before first
 * use, and the whole save can also be packed into one string or byte array.
 */
using System.Collections.Generic;
using UnityEngine;

// StaticData
public class StaticData {
	// version
	public const string VersionGame = "VersionGame";
	/// <summary>
	/// Both version constants also serve as record names for PD's version fields in SetRecords.
	/// </summary>
	public const string PrevVersionGame = "PrevVersionGame";

    // русский язык?
    public static bool RUL;

    // для сохранения и обработки таймеров
    public static int[] QuestGiverIDs = new int[4] { 0, 1, 2, 3 };

    /// <summary>
    /// Registry kept in insertion order; Load, Save and the whole-save dictionary walk it from the
    /// last entry to the first.
    /// </summary>
    private static List<RecordPD> RecordsPD;
    // local saveload object
    private static LocalSaveLoadFunctional localSaveLoadWrapper = new LocalSaveLoadFunctional();

    /// <summary>
    /// SetRecords replaces this with a fresh PlayerData; every load callback assigns one of its
    /// fields and every save callback reads one.
    /// </summary>
    public static PlayerData PD;

    // если не "null" - переопределяет вместо PlayerPrefs
    private static ILocalLoad<string, string> m_LocalLoad;

    // если не "null" - переопределяет вместо PlayerPrefs
    private static ILocalSave<string> m_LocalSave;
    
    /// <summary>
    /// Null until OverrideLoadPlayerData is called; once set, LoadPlayerData calls it in place of
    /// InnerLoadPlayerData.
    /// </summary>
    private static System.Action LoadEvent;

    // симвло-разделители
    public const char UniqueSeparateValuesForAllSaves = '~'; 
    /// <summary>
    /// The whole-save packers use '@' and '~' rather than the '=' and '|' used for dictionary
    /// records, so record values holding those characters stay apart inside the combined string.
    /// </summary>
    public const char UniqueSeparateKeyValueForAllSaves = '@';

    // собитие после окончания загрузки
    public static event System.Action EndLoadPD;
    // собитие после окончания сохранения
    public static event System.Action EndSavePD;


    // options
    public static bool ChangeTutorialOnGame = false;
    public static Color TutorialCarColor = Color.white; // просто инициализировал, чтобы не было предупреждения

    // ====================================================
    // функции десериализации отдельных записей из PlayerPrefs
    private static T FuncLoad<T>(string arg0, T arg1) {
        // DataParser ToTemplate
        DataParser.StrToTemplate(arg0, ref arg1);

        // result
        return arg1;
    }

    // functional
    // TypefDerived
    private static Dictionary<T1, T2> FuncLoad<T1, T2>(string arg0, Dictionary<T1, T2> arg1) {
        // choose
        return Choose_T_T_Dictionary(arg0, arg1, false);
    }

    // TypefDerivedAdd
    private static Dictionary<T1, T2> FuncLoadAddKey<T1, T2>(string arg0, Dictionary<T1, T2> arg1) {
        // choose
        return Choose_T_T_Dictionary(arg0, arg1, true);
    }

    // TypefIEnumerator
    private static Dictionary<T1, List<T2>> FuncLoadWithList<T1, T2>(string arg0, Dictionary<T1, List<T2>> arg1) {
        // choose
        return Choose_T_TList_Dictionary(arg0, arg1);
    }

    // ====================================================
    // функции сериализаци отдельных записей в PlayerPrefs
    // FuncSave
    private static string FuncSave<T>(T arg1) {
        // Ints, floats, longs and pre-hashed counters go through ToString; dictionary arguments
        // pick the more specific overloads below.
        return arg1.ToString();
    }

    // functional
    // TypefDerived
    private static string FuncSave<T1, T2>(Dictionary<T1, T2> arg1) {
        // Uses the same '=' and '|' separators that Choose_T_T_Dictionary passes to the parser, so
        // a saved dictionary loads back into the same keys.
        return DataParser.Convert_T_T_DictionaryToString(arg1, '=', '|');
    }

    // TypefIEnumerator
    private static string FuncSaveWithList<T1, T2>(Dictionary<T1, List<T2>> arg1) {
        // ',' is the list separator, matching the one passed in Choose_T_TList_Dictionary.
        return DataParser.Convert_T_TList_DictionaryToString(arg1, ',', '=', '|');
    }

    // ====================================================
    // создание дефолтного словаря
    private static Dictionary<T1, T2> DefDTmp<T1, T2>(T1[] arg1, T2 defaultArg) {
        // HackHash
        Dictionary<T1, T2> result = new Dictionary<T1, T2>(arg1.Length);

        // Every key gets the same defaultArg, and a duplicate key makes Add throw. Example: keys
        // {0,1,2} with -1 give {0:-1, 1:-1, 2:-1}.
        for (int i = 0; i < arg1.Length; i++) {
            result.Add(arg1[i], defaultArg);
        }

        return result;
    }

    private static Dictionary<T1, List<T2>> DefDTmpWithTList<T1, T2>(T1[] arg1, System.Func<List<T2>> defaultArg) {
        // HackHash
        Dictionary<T1, List<T2>> result = new Dictionary<T1, List<T2>>(arg1.Length);

        for (int i = 0; i < arg1.Length; i++) {
            // The factory is called once per key, so each key owns a separate list, and adding to
            // one key's list leaves the others untouched.
            result.Add(arg1[i], defaultArg());
        }

        return result;
    }

    // ну вот по-новой блин
    private static int[] Array(int n) {
        int[] result = new int[n];

        // Builds 0..n-1 as the key set for the default dictionaries; n = 3 gives {0, 1, 2}, and n
        // = 0 gives an empty array.
        for (int i = 0; i < n; i++) {
            result[i] = i;
        }

        return result;
    }

    // ну вот еще раз реинкарнации ненависти
    private static int Hash(int v) {
        // Applying this twice returns the input, so the same call encodes on save and decodes on
        // load. Gems 25 is stored as 2147483622, and a missing entry loads the default
        // int.MaxValue, which decodes to 0.
        return int.MaxValue - v;
    }

    // ====================================================
    // перенос загруженных значений в дефолтный словарь
    private static Dictionary<T1, T2> Choose_T_T_Dictionary<T1, T2>(string arg0, Dictionary<T1, T2> arg1, bool addKey = false) {
        // The parsed values overwrite the defaults key by key, so keys absent from the stored
        // string keep their defaults.
        Dictionary<T1, T2> loaded = DataParser.ConvertStringTo_T_T_Dictionary<T1, T2>(arg0, '=', '|');

        // Example: defaults {0:-1, 1:-1, 2:-1} and loaded {1:5, 7:2} give {0:-1, 1:5, 2:-1}; with
        // addKey the pair 7:2 is added as well.
        if(loaded.Count > 0) {
            foreach(T1 key in loaded.Keys) {
                if(arg1.ContainsKey(key)) {
                    arg1[key] = loaded[key];
                } else if(addKey) {
                    arg1.Add(key, loaded[key]);
                }
            }
        }

        // The dictionary passed in is changed in place and returned.
        return arg1;
    }

    private static Dictionary<T1, List<T2>> Choose_T_TList_Dictionary<T1, T2>(string arg0, Dictionary<T1, List<T2>> arg1) {
        // Unlike the plain dictionary version, stored keys missing from the defaults are always
        // dropped here.
        Dictionary<T1, List<T2>> loaded = DataParser.ConvertStringTo_T_TList_Dictionary<T1, T2>(ref arg0, ',', '=', '|');

        if(loaded.Count > 0) {
            foreach(T1 key in loaded.Keys) {
                if(arg1.ContainsKey(key)) {
                    // The loaded list replaces the default list for that key; the two are not
                    // merged.
                    arg1[key] = loaded[key];
                }
            }
        }

        return arg1;
    }

    // ====================================================
    //    
    // onLoad
    public static void InnerLoadPlayerData() {
        // загрузка сохранений
        Load();

        // обработка после загрузки
        PD.FilterData();

        // установить версию, к которой приведет конвертация
        PD.PrevVersionGame = PD.VersionGame;

        // event
        if(EndLoadPD != null) EndLoadPD();
    }

    // onSave
    public static void SavePlayerData() {
        // сохранения
        Save();

        // event
        if(EndSavePD != null) EndSavePD();
    }

    /// <summary>
    /// This is the entry point for loading. After OverrideLoadPlayerData, a custom handler must
    /// lead to InnerLoadPlayerData for PD to be filled, as SaveLoadGoogle.Load does.
    /// InnerLoadPlayerData reads every record, runs PD.FilterData and only then copies VersionGame
    /// into PrevVersionGame before raising EndLoadPD.
    /// </summary>
    public static void LoadPlayerData() {
        if(LoadEvent != null) {
            LoadEvent();
        } else {
            InnerLoadPlayerData();
        }        
    }

    /// <summary>
    /// Records run from last to first, so PrevVersionGame is read before VersionGame, and each
    /// ForLoad receives string.Empty when its name is not stored.
    /// </summary>
    private static void Load() {
        // nullable
        bool status = IsNotLocalLoad();        

        // безопасность для работы в потоках
        for(int i = RecordsPD.Count - 1; i >= 0; i--) {
            // A record with no ForLoad is skipped before IsDelete is checked. An IsDelete record
            // is removed from PlayerPrefs, and also from a custom loader when one is installed,
            // and is not loaded.
            RecordPD record = RecordsPD[i];

            // нечего загружать
            if(record.ForLoad == null) continue;

            // удаление
            if(record.IsDelete) {
                // удаление из локального местоположения если текущее не локальное
                if(status == true) m_LocalLoad.DeleteElement(record.Name); 

                // удаление из 3РД или из local если локальное
                localSaveLoadWrapper.DeleteElement(record.Name);
                continue;
            }

            // nullable if
            if(m_LocalLoad != null) {
                // загрузка отдельного поля в объект
                record.ForLoad(m_LocalLoad.Get(record.Name, string.Empty));

            } else {
                // загрузка отдельного поля в объект
                record.ForLoad(localSaveLoadWrapper.Get(record.Name, string.Empty));
            }
        }
    }

    /// <summary>
    /// Each value is always written to PlayerPrefs and, when a custom saver is installed, to that
    /// saver too; a record without ForSave is skipped.
    /// </summary>
    private static void Save() {
        // nullable
        bool status = IsNotLocalSave();        

        // безопасность для работы в потоках
        for(int i = RecordsPD.Count - 1; i >= 0; i--) {
            RecordPD record = RecordsPD[i];

            // нечего загружать
            if(record.ForSave == null) continue;

            // ForSave runs once per record, and the same string goes to both stores.
            string temp = record.ForSave();

            // nullable
            if(status == true) {
                // сохранение отдельного поля в объект
                m_LocalSave.Set(record.Name, temp);
            }

            // сохранение отдельного поля в объект
            localSaveLoadWrapper.Set(record.Name, temp);
        }
        // forced
        PlayerPrefs.Save();
    }

    // save
    public static void SaveElement(string name) {
        // nullable
        int index = GetIdRecord(name);
        // Names match ignoring case; an unknown name or a record without ForSave does nothing.
        if(index == -1) return;

        RecordPD record = RecordsPD[index];
        // nullable
        if(record.ForSave == null) return;

        // nullable
        bool status = IsNotLocalSave();
        // Writes one record the same way Save does, then flushes PlayerPrefs.
        string temp = record.ForSave();
        // nullable
        if(status == true) {
            // сохранение отдельного поля в объект
            m_LocalSave.Set(record.Name, temp);
        }

        // сохранение отдельного поля в объект
        localSaveLoadWrapper.Set(record.Name, temp);

        // save forced
        PlayerPrefs.Save();
    }

    public static string GetElement(string name, string defaultValue) {
        // nullable
        bool status = IsNotLocalLoad();
        
        // The IsNotLocalLoad call above fills m_LocalLoad with the PlayerPrefs wrapper when it is
        // null, so this lookup has a target; unlike GetRecordElement, it reads from the installed
        // loader.
        return m_LocalLoad.Get(name, defaultValue);
    }

    // is not Local save
    private static bool IsNotLocalSave() {
        // nullable search base
        if(m_LocalSave == null) m_LocalSave = localSaveLoadWrapper;

        // check
        return localSaveLoadWrapper == m_LocalSave ? false : true;
    }

    // is not Local load
    private static bool IsNotLocalLoad() {
        // nullable search base
        if(m_LocalLoad == null) m_LocalLoad = localSaveLoadWrapper;

        // check
        return localSaveLoadWrapper == m_LocalLoad ? false : true;
    }

    // dictionary
    private static Dictionary<string, string> GetDictionaryAllStringReference() {
        // сохранения
        Dictionary<string, string> allSave = new Dictionary<string, string>();

        // A record with no ForSave is left out, and Add throws if two records share exactly the
        // same name.
        for(int i = RecordsPD.Count - 1; i >= 0; i--) {
            RecordPD record = RecordsPD[i];
            // нечего сохранять
            if(record.ForSave == null) continue;

            allSave.Add(record.Name, record.ForSave());
        }

        return allSave;
    }

    // str
    public static string GetAllSaveInOneString() {
        // сохранения
        Dictionary<string, string> allSave = GetDictionaryAllStringReference();

        // GetAllSaveFromString parses this format with the same separators.
        return DataParser.Convert_T_T_DictionaryToString(allSave, UniqueSeparateKeyValueForAllSaves, UniqueSeparateValuesForAllSaves);
    }

    // byte[]
    public static byte[] ConvertAllSaveInByteArray() {
        // сохранения
        Dictionary<string, string> allSave = GetDictionaryAllStringReference();

        // byte[]
        return DataParser.Convert_T_T_DictionaryTo_byte_Array(allSave, UniqueSeparateKeyValueForAllSaves, UniqueSeparateValuesForAllSaves);
    }

    // key value
    public static Dictionary<string, string> GetAllSaveFromString(string str) {
        return DataParser.ConvertStringTo_T_T_Dictionary<string, string>(str, UniqueSeparateKeyValueForAllSaves, UniqueSeparateValuesForAllSaves);
    }

    public static Dictionary<string, string> GetAllSaveFromByteArray(byte[] array) {
        // Uses the same separators as ConvertAllSaveInByteArray; SaveLoadGoogle.Load fills its
        // table through this before running InnerLoadPlayerData.
        return DataParser.Convert_byte_ArrayTo_T_T_Dictionary<string, string>(array, UniqueSeparateKeyValueForAllSaves, UniqueSeparateValuesForAllSaves);
    }

    // ==========================================================
    // functional local
    private class LocalSaveLoadFunctional : ILocalLoad<string, string>,
                                        ILocalSave<string> {
        // ILocalLoad

        public string Get(string key, string defaultValue) {
            // PlayerPrefs returns defaultValue when the key is missing.
            return PlayerPrefs.GetString(key, defaultValue);
        }

        // ILocalSave

        public void Set(string key, string value) {
            // Values are flushed to disk by PlayerPrefs.Save, which Save and SaveElement call.
            PlayerPrefs.SetString(key, value);
        }

        // ILocalLoad

        public void DeleteElement(string key) {
            PlayerPrefs.DeleteKey(key);
        }
    }

    // ==========================================================
    /// <summary> переопределить загрузку и сохранение вместо: PlayerPrefs </summary>
    public static void PartialOverridesDefault(ILocalLoad<string, string> locLoad = null, ILocalSave<string> locSave = null) {
        // nullable
        m_LocalLoad = locLoad == null ? localSaveLoadWrapper: locLoad;
        // Null for either argument restores PlayerPrefs for that direction.
        m_LocalSave = locSave == null ? localSaveLoadWrapper: locSave;
    }

    /// <summary> переопределить лоад полностью, instead: LoadPlayerData </summary>
    public static void OverrideLoadPlayerData(System.Action overrideLoad = null) {
        // Called with null, LoadEvent becomes InnerLoadPlayerData, so LoadPlayerData still loads
        // directly.
        LoadEvent = overrideLoad == null ? InnerLoadPlayerData : overrideLoad;
    }

    // ==========================================================
    // pd element
    // загрузка нужной инфы с реестра
    public static string GetRecordElement(string name, string defaultValue) {
        // Reads PlayerPrefs directly, bypassing any loader installed by PartialOverridesDefault.
        return PlayerPrefs.GetString(name, defaultValue);
    }

    // pd
    // pd element
    public static void AddSaveRecord(string _name, System.Action<string> _Load, System.Func<string> _Save, bool isDelete = false) {
        // проверить ключ
        if(CheckIsNull(_name)) return;

        // существует ли уже такой папраметр для сохранения?
        if(GetIdRecord(_name) == -1) {
            // A name already registered, compared ignoring case, is ignored, so the first
            // callbacks win; null or empty names are ignored too. New records go at the end, so
            // Load and Save reach them before the built-in ones.
            RecordsPD.Add(new RecordPD(_name, _Load, _Save, isDelete));
        }
    }

    // remove
    public static void RemoveRecord(string name) {
        // nullable
        int index = GetIdRecord(name);
        // Unknown names are ignored; only the registration is removed, and any stored value stays
        // in storage.
        if(index == -1) return;

        // remove
        RecordsPD.RemoveAt(index);
    }

    // ==========================================================
    // id element
    // получить id рекорда
    private static int GetIdRecord(string name) {
        for(int i = RecordsPD.Count - 1; i >= 0; i--) {
            // The search runs from the end and ignores case, so "money" finds "Money"; -1 means no
            // match.
            if(string.Compare(RecordsPD[i].Name, name, System.StringComparison.OrdinalIgnoreCase) == 0) return i;
        }
        return -1;
    }

    // null ?
    private static bool CheckIsNull(string _name) {
        return string.IsNullOrEmpty(_name);
    }

    // ==========
    private class RecordPD {
        public string Name;
        /// <summary>
        /// Receives the stored string, or string.Empty when absent, and writes the parsed value
        /// into PD.
        /// </summary>
        public System.Action<string> ForLoad;
        /// <summary>
        /// Returns the string to store; null leaves the record out of Save, SaveElement and the
        /// whole-save dictionary.
        /// </summary>
        public System.Func<string> ForSave;

        // удалить с сохранений приложения
        public bool IsDelete;

        public RecordPD(string _name, System.Action<string> forLoad, System.Func<string> forSave, bool isDelete = false) {
            Name = _name;
            ForLoad = forLoad;
            ForSave = forSave;
            IsDelete = isDelete;
        }
    }

    // ==========================================================
    // ==== records ====
    private static void SetRecords() {
        // PD is created first because every callback reads or writes PD when it runs, not when it
        // is built.
        PD = new PlayerData();

        // Twenty built-in records, matching the capacity. Each load callback builds fresh defaults
        // on every call, so a field missing from storage resets: -1 for weapon and clothing slots,
        // 0 for ammo, money and timers, 100 for health, and 1 for music and sound. Gems and the
        // three kit counters pass through Hash on both load and save. The version records store
        // their strings without parsing.
        RecordsPD = new List<RecordPD>(20) {

            // ==== WEAPON ====
            // открытые оружия
            new RecordPD("OpenedWeapons",
                         new System.Action<string>(arg => { PD.OpenedWeapons = 
                             FuncLoad(arg, DefDTmp(Array(WeaponStaticData.CountKinds), -1)); }),
                         new System.Func<string>(() => { return FuncSave(PD.OpenedWeapons); })),

            // выбранные оружия
            new RecordPD("ChosedWeapons",
                         new System.Action<string>(arg => { PD.ChosedWeapons = 
                             FuncLoad(arg, DefDTmp(Array(WeaponStaticData.CountSubtypes), -1)); }),
                         new System.Func<string>(() => { return FuncSave(PD.ChosedWeapons); })),

            // выбранные скины
            new RecordPD("ChosedSkinWeapons",
                         new System.Action<string>(arg => { PD.ChosedSkinWeapons =
                             FuncLoad(arg, DefDTmp(Array(WeaponStaticData.CountKinds), -1)); }),
                         new System.Func<string>(() => { return FuncSave(PD.ChosedSkinWeapons); })),
                                                
            // открытые скины
            new RecordPD("OpenedSkinWeapons",
                         new System.Action<string>(arg => { PD.OpenedSkinWeapons =
                             FuncLoadWithList(arg, DefDTmpWithTList(Array(WeaponStaticData.CountKinds), () => new List<int> { })); }),
                         new System.Func<string>(() => { return FuncSaveWithList(PD.OpenedSkinWeapons); })),

            new RecordPD("CurrentWeapon",
                         new System.Action<string>(arg => { PD.CurrentWeapon =
                             FuncLoad(arg, 0); }),
                         new System.Func<string>(() => { return FuncSave(PD.CurrentWeapon); })),

            new RecordPD("CountAmmoWeapons",
                         new System.Action<string>(arg => { PD.CountAmmoWeapons = 
                             FuncLoad(arg, DefDTmp(Array(WeaponStaticData.CountKinds), 0)); }),
                         new System.Func<string>(() => { return FuncSave(PD.CountAmmoWeapons); })),

            // ==== common ====
            // общее количество денег у игрока
            new RecordPD("Money",
                         new System.Action<string>(arg => { PD.Money = 
                             FuncLoad(arg, 0); }),
                         new System.Func<string>(() => { return FuncSave(PD.Money); })),

            // общее количество гемов у игрока
            new RecordPD("Gems",
                         new System.Action<string>(arg => { PD.Gems = 
                             Hash(FuncLoad(arg, int.MaxValue)); }),
                         new System.Func<string>(() => { return FuncSave(Hash(PD.Gems)); })),

            // текущее количество здоровья
            new RecordPD("PlayerHealth",
                         new System.Action<string>(arg => { PD.CurrentHealth =
                             FuncLoad(arg, 100f); }),
                         new System.Func<string>(() => { return FuncSave(PD.CurrentHealth); })),

            // текущее количество брони
            new RecordPD("PlayerArmor",
                         new System.Action<string>(arg => { PD.CurrentArmor = 
                             FuncLoad(arg, 0f); }),
                         new System.Func<string>(() => { return FuncSave(PD.CurrentArmor); })),

            new RecordPD("HealthPackage",
                         new System.Action<string>(arg => { PD.CountHealthPackage = 
                             Hash(FuncLoad(arg, int.MaxValue)); }),
                         new System.Func<string>(() => { return FuncSave(Hash(PD.CountHealthPackage)); })),

            new RecordPD("ArmorPackage",
                         new System.Action<string>(arg => { PD.CountArmorPackage = 
                             Hash(FuncLoad(arg, int.MaxValue)); }),
                         new System.Func<string>(() => { return FuncSave(Hash(PD.CountArmorPackage)); })),            

            new RecordPD("RepairKit",
                         new System.Action<string>(arg => { PD.CountRepairKit = 
                             Hash(FuncLoad(arg, int.MaxValue)); }),
                         new System.Func<string>(() => { return FuncSave(Hash(PD.CountRepairKit)); })),

            // ==== settings ====
            new RecordPD("Music",
                         new System.Action<string>(arg => { PD.Music = 
                             FuncLoad(arg, 1f); }),
                         new System.Func<string>(() => { return FuncSave(PD.Music); })),

            new RecordPD("Sound",
                         new System.Action<string>(arg => { PD.Sound = 
                             FuncLoad(arg, 1f); }),
                         new System.Func<string>(() => { return FuncSave(PD.Sound); })),

            // ==== gameplay =====
            // QuestGiver времени
            new RecordPD("QuestGiverTimers",
                         new System.Action<string>(arg => { PD.QuestGiverTimers = 
                             FuncLoad(arg, DefDTmp(QuestGiverIDs, 0L)); }),
                         new System.Func<string>(() => { return FuncSave(PD.QuestGiverTimers); })),

            new RecordPD("WardrobeClothes",
                         new System.Action<string>(arg => { PD.Clothes = 
                             FuncLoad(arg, DefDTmp(Array(ClothStaticData.CountKinds), -1)); }),
                         new System.Func<string>(() => { return FuncSave(PD.Clothes); })),

            new RecordPD("ClothesOnHero",
                         new System.Action<string>(arg => { PD.ClothesOnHero = 
                             FuncLoad(arg, DefDTmp(Array(ClothStaticData.CountSlotType), -1)); }),
                         new System.Func<string>(() => { return FuncSave(PD.ClothesOnHero); })),

            new RecordPD(VersionGame, 
                         new System.Action<string>(arg => { PD.VersionGame = 
                             string.IsNullOrEmpty(arg) ? string.Empty : arg; }), 
                         new System.Func<string>(() => { return PD.VersionGame; })),
            new RecordPD(PrevVersionGame, 
                         new System.Action<string>(arg => { PD.PrevVersionGame = 
                             string.IsNullOrEmpty(arg) ? string.Empty : arg; }), 
                         new System.Func<string>(() => { return PD.PrevVersionGame; })),

        // конец константной части конвертываемых полей
        };
    }
    // ===========================================================
    // static constructor
    static StaticData() {
        // Runs before the first access to any StaticData member, so RecordsPD and PD exist before
        // AddSaveRecord or a load is called.
        SetRecords();
    }

    // init
    /// <summary> самая ранняя инициализация статики </summary>
    public static void Init() {
        // определить RUL
        RUL = Application.systemLanguage == SystemLanguage.Russian;
    }
}
