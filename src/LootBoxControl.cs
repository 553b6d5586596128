/*
 * Builds three fixed loot tables at startup, then on request places a crate near the player and
 * rolls its contents at the moment the crate is created. Rolling walks a tier's resource groups in
 * order, draws a count for each group and distinct variants within it, and makes the last group
 * fill whatever slots are left. Ammo entries are resolved during the roll against the weapons the
 * player holds at that moment, and the chosen weapon ID is written into the entry's key. When the
 * crate's activation event fires, the rolled items are laid out on the serialized spawn points
 * around a pooled marker object, and the marker then goes back to the pool. Start runs Init and
 * InitPool before any crate can use the tables or the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class LootBoxControl : MonoSingleton<LootBoxControl>
{
    /// <summary>
    /// Values are stored as Variant IDs in the Misc groups and cast back in CreateObject to pick
    /// money or ammo.
    /// </summary>
    public enum TypeMiscPickup
    {
        None,
        Money,
        WeaponAmmo,
    }
    /// <summary>
    /// One tier's loot table: the total number of slots and the ordered resource groups that fill
    /// them.
    /// </summary>
    private class PersistentLootInfo
    {
        /// <summary>
        /// Total number of items a crate of this tier holds, which is the length of the generated
        /// DynamicLootInfo.
        /// </summary>
        public int CountRandom;
        /// <summary>
        /// Order matters, because GenerateLootInfo forces the last group to fill every remaining
        /// slot.
        /// </summary>
        public Data[] LootData;
        public PersistentLootInfo(int countRandom, int countTypes)
        {
            CountRandom = countRandom;
            LootData = new Data[countTypes];
            for (int i = 0; i < LootData.Length; i++)
            {
                LootData[i] = new Data();
            }
        }
    }
    /// <summary>
    /// A resource group: its type, an inclusive range for how many slots it takes and the variants
    /// those slots are drawn from.
    /// </summary>
    private class Data
    {
        public TypeResource Type;
        public IntValue RandomRange;
        public Variant[] Variants;

        /// <summary>
        /// Fills the caller's list with every variant index so that RandomVariant can draw without
        /// repeats.
        /// </summary>
        public void GetIndexs(List<int> list)
        {
            for (int i = 0; i < Variants.Length; i++)
            {
                list.Add(i);
            }
        }
        /// <summary>
        /// Inclusive on both ends because Next excludes its upper bound, so a range of 0..1 yields
        /// 0 or 1.
        /// </summary>
        public int RandomCount
        {
            get { return MasterScript.rand.Next(RandomRange.Min, RandomRange.Max + 1); }
        }
        /// <summary>
        /// Removes the drawn index from the list, so variants within one group never repeat. A
        /// group must therefore never be asked for more slots than it has variants, because an
        /// empty list makes list[0] throw.
        /// </summary>
        public Variant RandomVariant(List<int> list)
        {
            int rand = MasterScript.rand.Next(0, list.Count);
            int index = list[rand];
            list.RemoveAt(rand);

            return Variants[index];
        }
    }
    private class Variant
    {
        public Keys Key;
        public IntValue Range;
        /// <summary>
        /// When set, this replaces the Range roll and may also change Key as a side effect.
        /// </summary>
        public System.Func<Variant, int> RandomRules;

        public int ID
        {
            get { return Key.ID; }
            set { Key.ID = value; }
        }
        public int SecondID
        {
            get { return Key.OtherID; }
            set { Key.OtherID = value; }
        }

        /// <summary>
        /// Inclusive roll over Range unless RandomRules is set. For example, Money's 500..1001
        /// gives any value from 500 through 1001.
        /// </summary>
        public int RandomCount
        {
            get
            {
                if (RandomRules != null)
                {
                    return RandomRules(this);
                }
                return MasterScript.rand.Next(Range.Min, Range.Max + 1);
            }
        }
    }

    /// <summary>
    /// Serialized layout of the points where the contents appear and the bounds used to find free
    /// ground for the crate.
    /// </summary>
    [System.Serializable]
    class LowQualitySpawn
    {
        /// <summary>
        /// Receives every vehicle, and also any item left over once OtherPoints run out.
        /// </summary>
        public Transform VehiclePoint;
        /// <summary>
        /// Handed out one per non-vehicle item, in order.
        /// </summary>
        public Transform[] OtherPoints;
        [SerializeField]
        TotalBounds m_Bounds;

        public ITotalBounds GetBounds { get { return m_Bounds; } }
    }

    private PersistentLootInfo[] m_LootBoxInfo;
    /// <summary>
    /// Scratch buffer that GetAvailableWeapons fills. Only the first entries, up to the count it
    /// returns, are read.
    /// </summary>
    private GlobalWeapon[] m_AllWeapons = new GlobalWeapon[100];
    /// <summary>
    /// Shared index list, cleared and refilled for each group during generation.
    /// </summary>
    private List<int> m_ForRandom = new List<int>(50);

    /// <summary>
    /// Pool of empty marker objects that hold a crate's spawn anchor until the crate is opened.
    /// </summary>
    private ObjectsPool<GameObject> m_Pool;

    [SerializeField]
    LowQualitySpawn m_SpawnPoints;

    /// <summary>
    /// The returned count serves as the exclusive upper bound when picking a random entry from
    /// m_AllWeapons.
    /// </summary>
    int GetAvailableWeaponIndexs()
    {
        return PlayerController.I.ControlWeapon.GetAvailableWeapons(m_AllWeapons);
    }

    /// <summary>
    /// Builds all three tier tables. m_LootBoxInfo is null until this runs, so no crate can be
    /// created before Start.
    /// </summary>
    void Init()
    {
        int id_guns = 0;
        // Ammo amounts per weapon ID. The ammo rule matches an owned weapon against these IDs.
        Variant[] weaponAmmoVariants = new Variant[]
        {
            new Variant(){ID=30, Range = new IntValue(){ Min=10, Max=10}},
            new Variant() {ID=40, Range = new IntValue(){ Min=10, Max=10}},
            new Variant() {ID=50, Range = new IntValue(){ Min=10, Max=10}},
            new Variant() {ID=70, Range = new IntValue(){ Min=10, Max=10}},
            new Variant() {ID=80, Range = new IntValue(){ Min=10, Max=10}},
        };
        // Picks ammo for a random owned weapon. It appends that weapon's ID to the variant's key,
        // because CreateObject reads it from AddIDs[0], and it returns the ammo count. For
        // example, an owned weapon with ID 50 gives ID 50 and a count of 10. With no owned weapon,
        // or with an ID missing from the table, it falls back to ID 40 and a count of 2.
        System.Func<Variant, int> weaponRandomRule = delegate (Variant variant)
        {
            // A fresh list for each roll: crates rolled earlier keep the list they were given.
            variant.Key.AddIDs = null;
            int maxRand = GetAvailableWeaponIndexs();
            if (maxRand == 0)
            {
                variant.Key.AddAdditionalID(40);
                return 2;
            }
            int rand = MasterScript.rand.Next(0, maxRand);

            // The random index is swapped for the weapon's own ID, which is what the ammo table is
            // keyed by.
            rand = m_AllWeapons[rand].Info.ID;
            if (rand == 0)
                // ключ пистолета
                rand = 40;

            int indext = -1;
            int i = 0;
            while (i < weaponAmmoVariants.Length)
            {
                if (weaponAmmoVariants[i].ID == rand)
                {
                    indext = i;
                    break;
                }
                i++;
            }
            if (indext == -1)
            {
                variant.Key.AddAdditionalID(40);
                return 2;
            }
            Variant resVariant = weaponAmmoVariants[indext];
            variant.Key.AddAdditionalID(resVariant.ID);
            return resVariant.RandomCount;
        };

        // Index in this array is the crate tier number passed to CreateLootBox, so valid tiers are
        // 0 to 2.
        m_LootBoxInfo = new PersistentLootInfo[]
        {
            new PersistentLootInfo(2, 2),
            new PersistentLootInfo(4, 4),
            new PersistentLootInfo(4, 4),
        };
        {
            // Tier 0 has two slots: one kit, then one money or ammo entry filling the remainder.
            var info = m_LootBoxInfo[id_guns++];
            var ls = info.LootData;
            Data d;
            int ind = 0;
            {
                //random kit
                d = ls[ind++];
                d.RandomRange = new IntValue() { Min = 1, Max = 1 };
                d.Type = TypeResource.Kit;
                d.Variants = new Variant[]
                {
                    new Variant{ ID=0, Range= new IntValue(){Min = 1, Max = 1}},
                    new Variant{ ID=1, Range=new IntValue(){Min = 1, Max = 1}},
                    new Variant{ ID=2, Range=new IntValue(){Min = 1, Max = 1}},
                };
            }
            {
                //coin
                d = ls[ind++];
                d.RandomRange = new IntValue() { Min = 1, Max = 1 };
                d.Type = TypeResource.Misc;
                d.Variants = new Variant[]
                {
                    new Variant
                    {
                        ID = (int)TypeMiscPickup.Money,
                        Range = new IntValue()
                        {
                            Min = 500,
                            Max = 1001,
                        },
                    },
                    new Variant
                    {
                        ID = (int)TypeMiscPickup.WeaponAmmo,
                        RandomRules = weaponRandomRule,
                        Range = new IntValue()
                        {
                            Min = 1,
                            Max = 2,
                        },
                    }
                };

            }
        }

        {
            // Tier 1 has four slots: two kits and one money or ammo entry. Then either a weapon
            // fills the last slot, or, when the weapon group rolls 0, the vehicle group fills it.
            var info = m_LootBoxInfo[id_guns++];
            var ls = info.LootData;
            Data d;
            int ind = 0;
            {
                //random kit
                d = ls[ind++];
                d.RandomRange = new IntValue() { Min = 2, Max = 2 };
                d.Type = TypeResource.Kit;
                d.Variants = new Variant[]
                {
                    new Variant{ ID=0, Range= new IntValue(){Min = 1, Max = 1}},
                    new Variant{ ID=1, Range=new IntValue(){Min = 1, Max = 1}},
                    new Variant{ ID=2, Range=new IntValue(){Min = 1, Max = 1}},
                };
            }
            {
                //coin
                d = ls[ind++];
                d.RandomRange = new IntValue() { Min = 1, Max = 1 };
                d.Type = TypeResource.Misc;
                d.Variants = new Variant[]
                {
                    new Variant
                    {
                        ID = (int)TypeMiscPickup.Money,
                        Range = new IntValue()
                        {
                            Min = 500,
                            Max = 1001,
                        },
                    },
                    new Variant
                    {
                        ID = (int)TypeMiscPickup.WeaponAmmo,
                        RandomRules = weaponRandomRule,
                        Range = new IntValue()
                        {
                            Min = 1,
                            Max = 2,
                        },
                    }
                };

            }
            {
                //weapon full
                d = ls[ind++];
                // With 0 allowed, the weapon slot may be skipped, and that leaves the last slot to
                // the vehicle group.
                d.RandomRange = new IntValue() { Min = 0, Max = 1 };
                d.Type = TypeResource.Weapon;
                d.Variants = new Variant[]
                {
                    new Variant{ ID=30, Range= new IntValue(){Min = 10, Max = 10}},
                    new Variant{ ID=40, Range=new IntValue(){Min = 10, Max = 10}},
                    new Variant{ ID=50, Range=new IntValue(){Min = 10, Max = 10}},
                    new Variant{ ID=70, Range=new IntValue(){Min = 10, Max = 10}},
                    new Variant{ ID=80, Range=new IntValue(){Min = 10, Max = 10}},
                };

            }
            {
                //Machine
                d = ls[ind++];
                // Max is only a hint here: as the last group, its count is clamped up to fill the
                // remaining slots.
                d.RandomRange = new IntValue() { Min = 0, Max = 1 };
                d.Type = TypeResource.Vehicle;
                d.Variants = new Variant[]
                {
                    new Variant{ ID=(int)TypeVehicle.Track2_nm, SecondID=(int)TypeVehicle.TrackPanzer, Range = new IntValue(){ Min=1, Max=1}},
                    new Variant{ ID=(int)TypeVehicle.MaximTracked, SecondID=(int)TypeVehicle.TrackPanzer, Range = new IntValue(){ Min=1, Max=1}},
                    new Variant{ ID=(int)TypeVehicle.Bernard, SecondID=(int)TypeVehicle.TrackPanzer, Range = new IntValue(){ Min=1, Max=1}},
                    new Variant{ ID=(int)TypeVehicle.LOS_rust, SecondID=(int)TypeVehicle.TrackPanzer, Range = new IntValue(){ Min=1, Max=1}},
                    new Variant{ ID=(int)TypeVehicle.LOSecond, SecondID=(int)TypeVehicle.TrackPanzer, Range = new IntValue(){ Min=1, Max=1}},
                    new Variant{ ID=(int)TypeVehicle._4ISS_m, SecondID=(int)TypeVehicle.TrackPanzer, Range = new IntValue(){ Min=1, Max=1}},
                    new Variant{ ID=(int)TypeVehicle.KV1_orig_kleinturm_camo, SecondID=(int)TypeVehicle.TrackPanzer, Range = new IntValue(){ Min=1, Max=1}},
                    new Variant{ ID=(int)TypeVehicle.KV1_75mm, SecondID=(int)TypeVehicle.TrackPanzer, Range = new IntValue(){ Min=1, Max=1}},
                    new Variant{ ID=(int)TypeVehicle.KV1_orig_kleinturm, SecondID=(int)TypeVehicle.TrackPanzer, Range = new IntValue(){ Min=1, Max=1}},
                    new Variant{ ID=(int)TypeVehicle.KV1_orig_bigturm, SecondID=(int)TypeVehicle.TrackPanzer, Range = new IntValue(){ Min=1, Max=1}},
                    new Variant{ ID=(int)TypeVehicle.KV1_76mm, SecondID=(int)TypeVehicle.TrackPanzer, Range = new IntValue(){ Min=1, Max=1}}
                };
            }
        }
        {
            // Tier 2 has four slots, always one of each group: kit, money or ammo, weapon and
            // vehicle.
            var info = m_LootBoxInfo[id_guns++];
            var ls = info.LootData;
            Data d;
            int ind = 0;
            {
                //random kit
                d = ls[ind++];
                d.RandomRange = new IntValue() { Min = 1, Max = 1 };
                d.Type = TypeResource.Kit;
                d.Variants = new Variant[]
                {
                    new Variant{ ID=0, Range= new IntValue(){Min = 1, Max = 1}},
                    new Variant{ ID=1, Range=new IntValue(){Min = 1, Max = 1}},
                    new Variant{ ID=2, Range=new IntValue(){Min = 1, Max = 1}},
                };
            }
            {
                //coin
                d = ls[ind++];
                d.RandomRange = new IntValue() { Min = 1, Max = 1 };
                d.Type = TypeResource.Misc;
                d.Variants = new Variant[]
                {
                    new Variant
                    {
                        ID = (int)TypeMiscPickup.Money,
                        Range = new IntValue()
                        {
                            Min = 500,
                            Max = 1001,
                        },
                    },
                    new Variant
                    {
                        ID = (int)TypeMiscPickup.WeaponAmmo,
                        RandomRules = weaponRandomRule,
                        Range = new IntValue()
                        {
                            Min = 1,
                            Max = 2,
                        },
                    }
                };

            }
            {
                //random weapon
                d = ls[ind++];
                d.RandomRange = new IntValue() { Min = 1, Max = 1 };
                d.Type = TypeResource.Weapon;
                d.Variants = new Variant[]
                {
                    new Variant{ ID=30, Range= new IntValue(){Min = 10, Max = 10}},
                    new Variant{ ID=40, Range=new IntValue(){Min = 10, Max = 10}},
                    new Variant{ ID=50, Range=new IntValue(){Min = 10, Max = 10}},
                    new Variant{ ID=70, Range=new IntValue(){Min = 10, Max = 10}},
                    new Variant{ ID=80, Range=new IntValue(){Min = 10, Max = 10}},
                };
            }
            {
                //Machine
                d = ls[ind++];
                d.RandomRange = new IntValue() { Min = 1, Max = 1 };
                d.Type = TypeResource.Vehicle;
                d.Variants = new Variant[]
                {
                    new Variant{ ID=(int)TypeVehicle.Track2_nm, SecondID=(int)TypeVehicle.TrackPanzer, Range = new IntValue(){ Min=1, Max=1}},
                    new Variant{ ID=(int)TypeVehicle.MaximTracked, SecondID=(int)TypeVehicle.TrackPanzer, Range = new IntValue(){ Min=1, Max=1}},
                    new Variant{ ID=(int)TypeVehicle.Bernard, SecondID=(int)TypeVehicle.TrackPanzer, Range = new IntValue(){ Min=1, Max=1}},
                    new Variant{ ID=(int)TypeVehicle.LOS_rust, SecondID=(int)TypeVehicle.TrackPanzer, Range = new IntValue(){ Min=1, Max=1}},
                    new Variant{ ID=(int)TypeVehicle.LOSecond, SecondID=(int)TypeVehicle.TrackPanzer, Range = new IntValue(){ Min=1, Max=1}},
                    new Variant{ ID=(int)TypeVehicle._4ISS_m, SecondID=(int)TypeVehicle.TrackPanzer, Range = new IntValue(){ Min=1, Max=1}},
                    new Variant{ ID=(int)TypeVehicle.KV1_orig_kleinturm_camo, SecondID=(int)TypeVehicle.TrackPanzer, Range = new IntValue(){ Min=1, Max=1}},
                    new Variant{ ID=(int)TypeVehicle.KV1_75mm, SecondID=(int)TypeVehicle.TrackPanzer, Range = new IntValue(){ Min=1, Max=1}},
                    new Variant{ ID=(int)TypeVehicle.KV1_orig_kleinturm, SecondID=(int)TypeVehicle.TrackPanzer, Range = new IntValue(){ Min=1, Max=1}},
                    new Variant{ ID=(int)TypeVehicle.KV1_orig_bigturm, SecondID=(int)TypeVehicle.TrackPanzer, Range = new IntValue(){ Min=1, Max=1}},
                    new Variant{ ID=(int)TypeVehicle.KV1_76mm, SecondID=(int)TypeVehicle.TrackPanzer, Range = new IntValue(){ Min=1, Max=1}}
                };
            }
        }
    }

    void Start()
    {
        Init();
        InitPool();
    }
    #region static_func
    /// <summary>
    /// Does nothing when Can is false; otherwise it forwards to the singleton instance.
    /// </summary>
    public static void Static_CreateLootBox(int num)
    {
        if (Can)
        {
            m_I.CreateLootBox(num);
        }
    }
    #endregion
    #region inner_can_succes_com
    /// <summary>
    /// Places a crate of tier num near the player and rolls its loot at once. The items only appear
    /// when the crate's activation event fires. If no free area is found, or no gift box is
    /// created, nothing further happens.
    /// </summary>
    public void CreateLootBox(int num)
    {
        Vector3 position;
        Quaternion rot;
        var bounds = m_SpawnPoints.GetBounds;
        // The same bounds later travel with the wrapper, so the area checked here matches the
        // layout used for the contents.
        bool foundSpawn = FindFreeArea.Static_GetArea(Player.Info.TF.position, bounds, out position, out rot);
        if (!foundSpawn)
            return;
        var giftWrap = GiftBoxController.GetDefaultBoxGift<LootBoxWrapper>();
        // Loot is rolled now rather than at opening, so ammo reflects the weapons owned when the
        // crate appears.
        giftWrap.LootInfo = GenerateLootInfo(num);
        giftWrap.Bounds = bounds;
        giftWrap.GiftSubType = num;

        var giftBox = GiftBoxController.Static_CreateGiftBox(giftWrap);
        if (giftBox == null)
            return;

        var spawnTransform = giftBox.transform;
        spawnTransform.position = position;
        spawnTransform.rotation = rot;

        // The pooled marker becomes StationTarget and gives Spawn its anchor transform.
        giftWrap.Set(m_Pool.Get(), giftBox.transform);

        // Spawn must read StationTarget before the marker is returned, because the pool may hand
        // it to another crate.
        giftWrap.ActivationEvent += () =>
        {
            Spawn(giftWrap.StationTarget.transform, giftWrap.LootInfo);
            m_Pool.Return(giftWrap.StationTarget);
        };
    }
    /// <summary>
    /// Fills countRandom slots group by group. Each group takes its rolled count, clamped so the
    /// total never exceeds countRandom, and the last group's lower clamp is countRandom, so it
    /// fills the rest. For example, in tier 1 the kits roll 2 (0 to 2) and misc rolls 1 (2 to 3).
    /// If the weapon rolls 0, the vehicle's Clamp(3+1, 4, 4) gives slot 3. If the weapon rolls 1,
    /// it fills slot 3 and the loop stops before the vehicle.
    /// </summary>
    DynamicLootInfo GenerateLootInfo(int num)
    {
        var info = m_LootBoxInfo[num];
        var structs = info.LootData;
        int countRandom = info.CountRandom;
        int indexData = 0;

        var lootInfo = new DynamicLootInfo(countRandom);
        var locLoot = lootInfo.LootData;
        // The indexData condition ends the walk as soon as all slots are full, even if groups
        // remain.
        for (int i = 0; i < structs.Length && indexData < countRandom; i++)
        {
            m_ForRandom.Clear();
            structs[i].GetIndexs(m_ForRandom);
            var cur = structs[i];
            int lengthData = cur.RandomCount;
            int minClamp = 0;

            if (i == structs.Length - 1)
            {
                minClamp = countRandom;
            }
            int maxCount = Mathf.Clamp(indexData + lengthData, minClamp, countRandom);

            for (int j = indexData; j < maxCount; j++)
            {
                var variant = cur.RandomVariant(m_ForRandom);
                // The initializer assigns Count before Key, so the ID that the ammo rule appends
                // is already on the key when Key is read.
                locLoot[j] = new DynamicLootInfo.Data()
                {
                    Count = variant.RandomCount,
                    Key = variant.Key,
                    Type = cur.Type
                };

            }
            indexData = maxCount;
        }
        return lootInfo;
    }
    /// <summary>
    /// Places each rolled item at its chosen point's local pose, taken relative to target. Vehicles
    /// and any overflow go to VehiclePoint; all other items consume OtherPoints in order.
    /// </summary>
    void Spawn(Transform target, DynamicLootInfo lootInfo)
    {
        var locLoot = lootInfo.LootData;
        int indexPoint = 0;
        for (int i = 0; i < locLoot.Length; i++)
        {
            var cur = locLoot[i];
            // Slots that generation left unfilled are logged and skipped rather than spawned.
            if (cur == null)
            {
                Debug.LogError(GetType() + "Spawn ELEM IS NULL");
                continue;
            }
            Transform pt = null;
            if (indexPoint >= m_SpawnPoints.OtherPoints.Length)
            {
                pt = m_SpawnPoints.VehiclePoint;
            }
            else if (cur.Type == TypeResource.Vehicle)
            {
                pt = m_SpawnPoints.VehiclePoint;
            }
            else
            {
                pt = m_SpawnPoints.OtherPoints[indexPoint++];
            }
            if (pt == null)
                continue;
            var go = CreateObject(cur);
            var ts = go.transform;
            var parent = ts.parent;
            // Parenting the object to target turns the point's local pose into a world pose around
            // the crate. Restoring the old parent keeps that world pose, because SetParent keeps
            // world position by default.
            ts.SetParent(target);
            ts.localPosition = pt.localPosition;
            ts.localRotation = pt.localRotation;
            ts.SetParent(parent);
        }
    }

    void InitPool()
    {
        // Starts with 20 markers, built by CreateGO.
        m_Pool = new ObjectsPool<GameObject>(CreateGO, 20);
    }
    /// <summary>
    /// Factory for the pool: an empty GameObject used only as a transform anchor.
    /// </summary>
    bool CreateGO(out GameObject go)
    {
        go = new GameObject();
        return go != null;
    }

    /// <summary>
    /// Turns one rolled entry into a scene object by resource type. A Misc entry uses its key ID as
    /// a TypeMiscPickup, and an ammo entry takes its weapon kind from the first appended ID.
    /// </summary>
    GameObject CreateObject(DynamicLootInfo.Data data)
    {
        var key = data.Key;
        switch (data.Type)
        {
            case TypeResource.Vehicle:
                return VehiclesMiscStaticData.CreateGameVehicleByID(key);
            case TypeResource.Weapon:
                return PickupObjectManager.CreateWeaponPickup((WeaponsKinds)key.ID, data.Count);
            case TypeResource.Kit:
                return PickupObjectManager.CreateKitPickup((TypeKit)key.ID, data.Count);
            case TypeResource.Misc:
                var type = (TypeMiscPickup)key.ID;
                if (type == TypeMiscPickup.Money)
                {
                    return PickupObjectManager.CreateMoneyPickup(data.Count);
                }
                else if (type == TypeMiscPickup.WeaponAmmo)
                {
                    return PickupObjectManager.CreateWeaponPickup((WeaponsKinds)key.AddIDs[0], data.Count, true);
                }
                // Misc types other than Money and WeaponAmmo produce an empty object named after
                // the type.
                return new GameObject(type.ToString());

            default:
                return null;
        }
    }
    #endregion
}
