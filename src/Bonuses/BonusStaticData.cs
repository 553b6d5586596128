/*
 * Builds the fixed catalogue of bonus entries in Bonuses, once, in the static constructor. Each
 * entry gets a cost, Russian and English name and description texts, a grant action and an
 * availability check. Every check not hard-wired to false calls CheckBlock at call time, so blocks
 * added or removed later through RegisterBlock and UnRegisterBlock switch entries off and on
 * without rebuilding anything. Grant actions add kits, ammo or money through player singletons, or
 * spawn a vehicle through CreateVehicle. CreateVehicle finds a free spot near the player and marks
 * the vehicle on the map, and CreateVehicleAndSeatIt also seats the player in it.
 */
using System.Collections.Generic;
using Random = UnityEngine.Random;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Bonuses
{
    /// <summary>
    /// Static data
    /// </summary>
    public class BonusStaticData
    {
        /// <summary>
        /// List all possible elements
        /// </summary>
        public static UIContainerBonusInfo[] Bonuses;

        /// <summary>
        /// Keyed by the integer value of a BonusTypes member, so each bonus type has at most one
        /// MyFuncBool entry. RegisterBlock creates entries and CheckBlock reads them. This
        /// initializer runs before the static constructor body, so the dictionary exists before any
        /// lambda could reach CheckBlock.
        /// </summary>
        static Dictionary<int, MyFuncBool> m_Blocks = new Dictionary<int, MyFuncBool>(100);


        /// <summary>
        /// Runs once, before the first use of any static member, so Bonuses is already filled when
        /// code reads it or registers a block. Entries are appended in a fixed order, and that
        /// order becomes the index order of Bonuses: 24 entries, with the first aid kit first and
        /// WTFGun last.
        /// </summary>
        static BonusStaticData()
        {
            // A capacity of 25 holds the 24 entries appended below without the list having to
            // grow.
            List<UIContainerBonusInfo> list = new List<UIContainerBonusInfo>(25);

            // This one variable is reassigned to a fresh object for each entry, so texts set
            // through it land only on the entry just created.
            UIContainerBonusInfo data;
            // Every entry uses these same two keys without collisions, because InitTexts gives
            // each entry its own TempLocalization.
            const string kName = "Name";
            const string kDescription = "Description";

            // Cost 0 with the default CanBuy of true; the grant raises the first aid kit counter
            // on KitControl by one.
            data = new UIContainerBonusInfo()
            {
                Type = BonusTypes.FirstAidKit,
                Currency = CurrencyType.ALTERMONEY,
                PanelID = 0,
                Cost = 0,
                CallAction = () => { KitControl.I.FirstAidKitCount++; },
                CanFunc = () => { return !CheckBlock(BonusTypes.FirstAidKit); },
            };
            // Each InitTexts call takes the Russian string first and the English string second,
            // for the name and then for the description.
            InitTexts(data, kName,
                "Аптечка", "First Aid Kit",
                kDescription,
                "Восполняет здоровье до 100%", "Fills up to 100% health");
            list.Add(data);

            // Same shape as the first aid kit, but it raises the armor kit counter.
            data = new UIContainerBonusInfo()
            {
                Type = BonusTypes.ArmorKit,
                Currency = CurrencyType.ALTERMONEY,
                PanelID = 0,
                Cost = 0,
                CallAction = () => { KitControl.I.ArmorKitCount++; },
                CanFunc = () => { return !CheckBlock(BonusTypes.ArmorKit); },
            };
            InitTexts(data, kName,
                "Бронежилет", "Armor Kit",
                kDescription,
                "Восполняет броню до 100%", "Up to 100% armor");
            list.Add(data);

            // Same shape again, but it raises the repair kit counter.
            data = new UIContainerBonusInfo()
            {
                Type = BonusTypes.RepairKit,
                Currency = CurrencyType.ALTERMONEY,
                PanelID = 0,
                Cost = 0,
                CallAction = () => { KitControl.I.RepairKitCount++; },
                CanFunc = () => { return !CheckBlock(BonusTypes.RepairKit); },
            };
            InitTexts(data, kName,
                "Починка транспорта", "Repair Kit for vehicle",
                kDescription,
                "Восстанавливает текущую поврежденную технику", "Repaining a current vehicle");
            list.Add(data);

            // The lambda captures this local and the texts concatenate it, so the granted and
            // displayed amounts match. With 1, each weapon receives 1 cage and the English text
            // reads "Add 1 cages of ammo for all weapons".
            int cages = 1;
            data = new UIContainerBonusInfo()
            {
                Type = BonusTypes.Ammo,
                Currency = CurrencyType.ALTERMONEY,
                PanelID = 0,
                Cost = 0,
                CallAction = () => { PlayerController.I.ControlWeapon.AddWeaponAllCages(cages);
                    // The ammo grant also deactivates the FillAmmo offer in ControllerOfferEvents.
                    ControllerOfferEvents.I.DeactiveOffer(TypeOffer.FillAmmo); },
                CanFunc = () => { return !CheckBlock(BonusTypes.Ammo); },
            };
            InitTexts(data, kName,
                "Патроны", "Ammo Kit",
                kDescription,
                "Добавляет " + cages + " обойму всему оружию", "Add " + cages + " cages of ammo for all weapons");
            list.Add(data);

            // Uses the same capture pattern: 1000 is added to ControlCurrency.Money and appears in
            // both descriptions. This is the only entry that sets CanBuy to false.
            int money = 1000;
            data = new UIContainerBonusInfo()
            {
                Type = BonusTypes.Money,
                Currency = CurrencyType.ALTERMONEY,
                PanelID = 0,
                Cost = 0,
                CanBuy = false,
                CallAction = () => { PlayerController.I.ControlCurrency.Money += money; },
                CanFunc = () => { return !CheckBlock(BonusTypes.Money); },
            };
            InitTexts(data, kName,
                "Деньги", "Money",
                kDescription,
                "Добавляет " + money + " денежных единиц", "Add " + money + " to the money");
            list.Add(data);

            // Resets the police star count to zero and deactivates the RemoveCrimeLevel offer; it
            // costs 1000 in ALTERMONEY.
            data = new UIContainerBonusInfo()
            {
                Type = BonusTypes.ClearPolice,
                Currency = CurrencyType.ALTERMONEY,
                PanelID = 0,
                Cost = 1000,
                CallAction = () => { ControllerMiscPolice.I.Stars = 0; ControllerOfferEvents.I.DeactiveOffer(TypeOffer.RemoveCrimeLevel); },
                CanFunc = () => { return !CheckBlock(BonusTypes.ClearPolice); },
            };
            InitTexts(data, kName,
                "Подкуп", "Police bribe",
                kDescription,
                "Подкупает полицейских, что снимает их преследование", "Remove police stars");
            list.Add(data);

            // From this entry on, Currency is never assigned, so these entries keep the field's
            // default CurrencyType value. The jetpack is a FLY kind, but not Apache or
            // CivilHelicopter, so CreateVehicle places it at a ground-level spot found with its
            // prefab.
            data = new UIContainerBonusInfo()
            {
                Type = BonusTypes.JetPack,
                PanelID = 0,
                Cost = 600,
                CallAction = () => { CreateVehicle(CategoryVehicle.FLY, (int)FlyKinds.Jetpack); },
                CanFunc = () => { return !CheckBlock(BonusTypes.JetPack); },
            };
            InitTexts(data, kName,
                "Реактивный ранец", "Jet Pack",
                kDescription,
                "Получение реактивного ранца, способного летать", "Get jetpack, can to fly");
            list.Add(data);

            // The bath quadcopter also takes the ground placement path; after spawning, it moves
            // the GetBath offer to the end of the offer order.
            data = new UIContainerBonusInfo()
            {
                Type = BonusTypes.QuadroBath,
                PanelID = 0,
                Cost = 1000,
                CallAction = () => {
                                      CreateVehicle(CategoryVehicle.FLY, (int)FlyKinds.Bath);
                                      ControllerOfferEvents.I.SetToEndOrderOffer(TypeOffer.GetBath); },
                CanFunc = () => { return !CheckBlock(BonusTypes.QuadroBath); },
            };
            InitTexts(data, kName,
                "Квадракоптер с сюрпризом", "Quadcopter with bath",
                kDescription,
                "Настоящий квадракоптер с модификацией в виде !!ВАННЫ!!", "Get Quadcopter with... !!BATH!!");
            list.Add(data);

            // CostAds is 2 instead of the default 1. CreateVehicleAndSeatIt seats the player right
            // away, and Apache is one of the two FLY kinds that CreateVehicle places on a rooftop.
            data = new UIContainerBonusInfo()
            {
                Type = BonusTypes.Apache,
                PanelID = 0,
                Cost = 2000,
                CostAds = 2,
                CallAction = () => {
                    CreateVehicleAndSeatIt(CategoryVehicle.FLY, (int)FlyKinds.Apache);                  
                    ControllerOfferEvents.I.SetToEndOrderOffer(TypeOffer.GetHelicopter);
                },
                CanFunc = () => { return !CheckBlock(BonusTypes.Apache); },
            };
            InitTexts(data, kName,
                "Боевой вертолет Apoche", "Apoche",
                kDescription,
                "Боевой вертолет, уничтожающий цели ракетами", "Apoche - Military helicopter with rocket ammunition");
            list.Add(data);

            // Like Apache, the civil helicopter is spawned on a rooftop and the player is seated
            // in it. It has no offer call.
            data = new UIContainerBonusInfo()
            {
                Type = BonusTypes.Helicopter,
                PanelID = 0,
                Cost = 1600,
                CostAds = 2,
                CallAction = () => { CreateVehicleAndSeatIt(CategoryVehicle.FLY, (int)FlyKinds.CivilHelicopter); },
                CanFunc = () => { return !CheckBlock(BonusTypes.Helicopter); },
            };
            InitTexts(data, kName,
                "Гражданский вертолет Civil", "Civil helicopter",
                kDescription,
                "Обычный вертолет без боевых возможностей", "Common helicopter without military ammunition");
            list.Add(data);


            // The parachute, the flying carpet, the cart, GunCar and WTFGun all have empty actions
            // and a CanFunc that always returns false, so Can is false for them whatever blocks
            // are registered.
            data = new UIContainerBonusInfo()
            {
                Type = BonusTypes.Parachute,
                PanelID = 0,
                Cost = 1000,
                CallAction = () =>
                {
                },
                CanFunc = () => { return false; },
            };
            InitTexts(data, kName,
                "Парашют", "Parachute",
                kDescription,
                "Небо покориться тебе", "I Believe I Can Fly!");
            list.Add(data);


            data = new UIContainerBonusInfo()
            {
                Type = BonusTypes.FlyingCarpet,
                PanelID = 0,
                Cost = 1000,
                CallAction = () => { },
                CanFunc = () => { return false; },
            };
            InitTexts(data, kName,
                "Ковёр-самолёт", "Flying Carpet",
                kDescription,
                "Волшебный летающий ковёр", "Magic flying carpet");
            list.Add(data);

            // The tank, fire truck, sports car and monster truck are CAR kinds, so they always
            // take the ground placement path and the player is not seated.
            data = new UIContainerBonusInfo()
            {
                Type = BonusTypes.Tank,
                PanelID = 0,
                Cost = 2000,
                CostAds = 2,
                CallAction = () => { CreateVehicle(CategoryVehicle.CAR, (int)CarsKinds.Tank); },
                CanFunc = () => { return !CheckBlock(BonusTypes.Tank); },
            };
            InitTexts(data, kName,
                "Танк", "Tank",
                kDescription,
                "Тяжелая военая техника для передвижения и атак", "Heavy military equipment for movement and attacks");
            list.Add(data);

            data = new UIContainerBonusInfo()
            {
                Type = BonusTypes.FireTruck,
                PanelID = 0,
                Cost = 1000,
                CallAction = () => { CreateVehicle(CategoryVehicle.CAR, (int)CarsKinds.FireEngine); },
                CanFunc = () => { return !CheckBlock(BonusTypes.FireTruck); },
            };
            InitTexts(data, kName,
                "Пожарная машина", "Fire Truck",
                kDescription,
                "Тушит пожары и людей, даже если те не горят", "Extinguishes fires and people, even if they do not burn");
            list.Add(data);

            data = new UIContainerBonusInfo()
            {
                Type = BonusTypes.SportCar,
                PanelID = 0,
                Cost = 1000,
                CallAction = () => { CreateVehicle(CategoryVehicle.CAR, (int)CarsKinds.SportCar); },
                CanFunc = () => { return !CheckBlock(BonusTypes.SportCar); },
            };
            InitTexts(data, kName,
                "Омега", "Omega",
                kDescription,
                "Крутейший гоночный автомобиль", "Coolest racing car");
            list.Add(data);

            data = new UIContainerBonusInfo()
            {
                Type = BonusTypes.MonsterTruck,
                PanelID = 0,
                Cost = 1000,
                CallAction = () => { CreateVehicle(CategoryVehicle.CAR, (int)CarsKinds.MonsterTrack); },
                CanFunc = () => { return !CheckBlock(BonusTypes.MonsterTruck); },
            };
            InitTexts(data, kName,
                "Монстертрак", "Monster Truck",
                kDescription,
                "Пробки на дорогах больше не проблема", "Traffic congestion is no longer a problem.");
            list.Add(data);

            data = new UIContainerBonusInfo()
            {
                Type = BonusTypes.CartWithExtinguisher,
                PanelID = 0,
                Cost = 1000,
                CallAction = () => {},
                CanFunc = () => { return false; },
            };
            InitTexts(data, kName,
                "Тележка с ускорителями", "Accelerated cart",
                kDescription,
                "Тележка с ускорителями", "Accelerated cart");
            list.Add(data);

            data = new UIContainerBonusInfo()
            {
                Type = BonusTypes.GunCar,
                PanelID = 0,
                Cost = 1400,
                CostAds = 2,
                CallAction = () => { },
                CanFunc = () => { return false; },
            };
            InitTexts(data, kName,
                "Уничтожитель", "Destroyer",
                kDescription,
                "Уничтожитель", "Destroyer");
            list.Add(data);

             // Weapon entries pass a weapon kind and a cage count to AddWeaponCages: 4 for the
             // shotgun, 5 for the sniper rifle, 4 for the rifle, 3 for the minigun and 10 for the
             // rocket launcher.
             data = new UIContainerBonusInfo()
            {
                Type = BonusTypes.Shotgun,
                PanelID = 0,
                Cost = 800,
                CallAction = () => { PlayerController.I.ControlWeapon.AddWeaponCages(WeaponsKinds.Stack_1798, 4); },
                CanFunc = () => { return !CheckBlock(BonusTypes.Shotgun); },
            };
            InitTexts(data, kName,
                "Дробовик", "Shotgun",
                kDescription,
                "Хорош на ближних дистанциях боя", "Good at close range combat");
            list.Add(data);

            data = new UIContainerBonusInfo()
            {
                Type = BonusTypes.SniperRifle,
                PanelID = 0,
                Cost = 1000,
                CallAction = () => { PlayerController.I.ControlWeapon.AddWeaponCages(WeaponsKinds.SV_106, 5); },
                CanFunc = () => { return !CheckBlock(BonusTypes.SniperRifle); },
            };
            InitTexts(data, kName,
                "Снайперская винтовка", "Sniper Rifle",
                kDescription,
                "Хороша для ведения огня на дальних дистанциях", "Good for long range fire");
            list.Add(data);

            data = new UIContainerBonusInfo()
            {
                Type = BonusTypes.Rifle,
                PanelID = 0,
                Cost = 900,
                CallAction = () => { PlayerController.I.ControlWeapon.AddWeaponCages(WeaponsKinds.M_2004, 4); },
                CanFunc = () => { return !CheckBlock(BonusTypes.Rifle); },
            };
            InitTexts(data, kName,
                "Винтовка", "Assault rifle",
                kDescription,
                "Хорош на средних и дальних дистанциях боя", "Good at medium and long range combat");
            list.Add(data);

            // A CostAds of 3 is the highest in the catalogue, next to the highest Cost of 2800.
            data = new UIContainerBonusInfo()
            {
                Type = BonusTypes.Minigun,
                PanelID = 0,
                Cost = 2800,
                CostAds = 3,
                CallAction = () => { PlayerController.I.ControlWeapon.AddWeaponCages(WeaponsKinds.M134, 3); },
                CanFunc = () => { return !CheckBlock(BonusTypes.Minigun); },
            };
            InitTexts(data, kName,
                "Шестистволка", "Minigun",
                kDescription,
                "Тяжелое и мощное оружие, но долго перезаряжается", "Heavy and powerful weapon, but long recharged");
            list.Add(data);

            data = new UIContainerBonusInfo()
            {
                Type = BonusTypes.RocketLauncher,
                PanelID = 0,
                Cost = 1400,
                CostAds = 2,
                CallAction = () => { PlayerController.I.ControlWeapon.AddWeaponCages(WeaponsKinds.Decider, 10); },
                CanFunc = () => { return !CheckBlock(BonusTypes.RocketLauncher); },
            };
            InitTexts(data, kName,
                "Ракетница", "Decider",
                kDescription,
                "Отлично подходит для уничтожения вражеской техники", "Great for destroying enemy vehicles");
            list.Add(data);

            data = new UIContainerBonusInfo()
            {
                Type = BonusTypes.WTFGun,
                PanelID = 0,
                Cost = 1000,
                CallAction = () => { },
                CanFunc = () => { return false; },
            };
            // This entry reuses the assault rifle texts as both its name and its description.
            InitTexts(data, kName,
                "Винтовка", "Assault rifle",
                kDescription,
                "Винтовка", "Assault rifle");
            list.Add(data);

            // Copies the list into a fixed-size array; callers index Bonuses in the order built
            // above.
            Bonuses = list.ToArray();
        }


        /// <summary>
        /// Stores the Russian and English strings under both keys, then records the keys in NameKey
        /// and DescriptionKey. GetName and GetDescription look those keys up later, choosing
        /// Russian or English from StaticData.RUL.
        /// </summary>
        static void InitTexts(UIContainerBonusInfo elem, string keyName, string nameRU, string nameEU, string keyDesc, string descRU, string descEU)
        {
            // Texts is null on a newly created entry, so the first call creates its
            // TempLocalization; a second call on the same entry would add to the existing object.
            if (elem.Texts == null)
            {
                elem.Texts = new TempLocalization(2);
            }

            //Name
            elem.Texts.Add(keyName, nameRU, SystemLanguage.Russian);
            elem.Texts.Add(keyName, nameEU, SystemLanguage.English);
            elem.NameKey = keyName;
            //Desc
            elem.Texts.Add(keyDesc, descRU, SystemLanguage.Russian);
            elem.Texts.Add(keyDesc, descEU, SystemLanguage.English);
            elem.DescriptionKey = keyDesc;
        }


        /// <summary>
        /// Attaches a block condition to one bonus type. On the first registration for a type, a
        /// MyFuncBool with capacity 10 is created and stored in m_Blocks before the function is
        /// combined into it.
        /// </summary>
        public static void RegisterBlock(BonusTypes type, System.Func<bool> func)
        {
            var key = (int)type;
            MyFuncBool mywfunc;
            if (!m_Blocks.TryGetValue(key, out mywfunc))
            {
                mywfunc = new MyFuncBool(10);
                m_Blocks.Add(key, mywfunc);
            }
            mywfunc += func;
        }


        /// <summary>
        /// Does nothing if the type was never registered; otherwise removes the function from that
        /// type's MyFuncBool. The dictionary entry itself stays in place.
        /// </summary>
        public static void UnRegisterBlock(BonusTypes type, System.Func<bool> func)
        {
            var key = (int)type;
            MyFuncBool mywfunc;
            if (!m_Blocks.TryGetValue(key, out mywfunc)) return;
            mywfunc -= func;
        }


        /// <summary>
        /// Returns false when the type has no registered block, which makes that entry's CanFunc
        /// return true. Otherwise the stored MyFuncBool is converted to bool through its implicit
        /// conversion, and a true result makes CanFunc return false.
        /// </summary>
        static bool CheckBlock(BonusTypes type)
        {
            var key = (int)type;
            MyFuncBool mywfunc;
            if (!m_Blocks.TryGetValue(key, out mywfunc)) return false;
            return mywfunc;
        }


        /// <summary>
        /// Seats the player only when the spawn both succeeded and produced an object. Otherwise
        /// nothing else happens: the bonus panel is not hidden and SetOrderOffer is not called.
        /// </summary>
        public static void CreateVehicleAndSeatIt(CategoryVehicle category, int kind)
        {
            GameObject go;
            bool ret = CreateVehicle(category, kind, out go);
            if (ret && go != null)
            {
                var vInfo = go.GetComponent<VehicleInfo>();
                MonoSingleton<BonusPanelController>.I.HideUI();
                PlayerController.I.VehicleControl.ForceSeatInVehicle(vInfo, true);
                ControllerOfferEvents.I.SetOrderOffer(120);
            }
        }


        /// <summary>
        /// Overload for callers that only need the success flag; the spawned object is discarded.
        /// </summary>
        static bool CreateVehicle(CategoryVehicle category, int kind)
        {
            GameObject go;
            return CreateVehicle(category, kind, out go);
        }


        /// <summary>
        /// Decides where to spawn. Only FLY with Apache or CivilHelicopter counts as upper and gets
        /// a rooftop position; every other kind gets a ground position checked against its prefab.
        /// Example: (FLY, Jetpack) makes upper false, so the code looks up the prefab and calls
        /// GetArea.
        /// </summary>
        static bool CreateVehicle(CategoryVehicle category, int kind, out GameObject go)
        {
            Vector3 pos;
            Quaternion rot;
            bool ret = true;

            var upper = category == CategoryVehicle.FLY;
            if (upper)
            {
                var flyKind = (FlyKinds)kind;
                upper = flyKind == FlyKinds.Apache || flyKind == FlyKinds.CivilHelicopter;
            }
            var playerPos = Player.Info.TF.position;
            // On the rooftop path go stays null until the spawn; on the ground path it holds the
            // prefab for now. If no area is found, that prefab is what the out parameter returns,
            // so CreateVehicleAndSeatIt checks ret as well as null.
            go = null;
            if(upper)
            {
                ret = FindFreeArea.Static_GetAreaOnRoofBuilding(playerPos, out pos, out rot);
            }
            else
            {
                go = VehiclesMiscStaticData.GetPrefabCarID(category, kind, PrefabTypeVehicle.Game);
                ret = FindFreeArea.Static_GetArea(playerPos, go, out pos, out rot);
            }
            if (ret)
            {
                // Only after an area is found is go replaced by the created instance, and that
                // instance's VehicleInfo is registered as a vehicle mark on the map.
                go = VehiclesMiscStaticData.CreateGameVehicleByID(category, kind, pos, rot);
                MonoSingleton<MapMarksControl>.I.AddMarks(MapMarksControl.Type.Vehicle, go.GetComponent<VehicleInfo>());
            }
            return ret;
        }
    }
}
