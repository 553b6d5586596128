/*
 * Controller for the player's house, which shows weapons, clothes and vehicles sections through
 * one UI. Awake keeps the first instance in the static I, and Start runs Init. Init adds the three
 * section components and lists them in the fixed order weapons, clothes, vehicles. It also passes
 * their names to the header, registers the house as a building and subscribes to garage events.
 * That list order is what header indices and the ID in ActiveByID refer to. ActiveByID and vehicle
 * changes fall back to the first available section when the requested one is unavailable.
 */
using System.Collections.Generic;
using UnityEngine;

namespace House
{
    public class ControllerHouse : MonoBehaviour, IBuildingInteractive
    {
        private const int DefaultActiveElement = 0;

        public static ControllerHouse I;

        public UIShopAndHouse UI;

        /// <summary>
        /// These are added by Init with AddComponent, not serialized, so they stay null until Start
        /// has run.
        /// </summary>
        [System.NonSerialized]
        public ControllerHouseWeapons Weapons;
        [System.NonSerialized]
        public ControllerHouseClothes Clothes;
        [System.NonSerialized]
        public ControllerHouseVehicle Vehicles;

        /// <summary>
        /// Pairs each section with its selector. Init passes the same component for both.
        /// </summary>
        private List<HouseInterfaces> elems;
        private class HouseInterfaces
        {
            public IHouseElement HouseElem;
            public ISelectionCategoryItems Selector;

            public HouseInterfaces(IHouseElement h, ISelectionCategoryItems s)
            {
                this.HouseElem = h;
                this.Selector = s;
            }
        }

        #region IBuildingInteractive
        public Sprite Icon
        {
            get { return MonoSingleton<SpriteData>.I.House; }
        }
        #endregion

        /// <summary>
        /// Searches from the end and returns the first section of the type, or null when none
        /// matches.
        /// </summary>
        public IHouseElement GetHouseElement(HouseElementType type)
        {
            for (int i = elems.Count - 1; i >= 0; i--)
            {
                if (elems[i].HouseElem.GetHouseType() == type)
                {
                    return elems[i].HouseElem;
                }
            }

            return null;
        }
        public ISelectionCategoryItems GetSelectionCategoryItems(HouseElementType type)
        {
            for (int i = elems.Count - 1; i >= 0; i--)
            {
                if (elems[i].HouseElem.GetHouseType() == type)
                {
                    return elems[i].Selector;
                }
            }

            return null;
        }

        private void Init()
        {
            WelcomeMessage = StaticData.RUL ? "ВЫ ХОТИТЕ ЗАЙТИ В ДОМ?" : "DO YOU WANT TO GO INSIDE THE HOUSE?";
            Weapons = gameObject.AddComponent<ControllerHouseWeapons>();
            Clothes = gameObject.AddComponent<ControllerHouseClothes>();
            Vehicles = gameObject.AddComponent<ControllerHouseVehicle>();
            // Only the vehicles section's changes are subscribed, so only they refresh an open
            // house UI.
            Vehicles.Change += OnChangeHouseElement;

            elems = new List<HouseInterfaces>(3)
            {
                new HouseInterfaces(Weapons,Weapons),
                new HouseInterfaces(Clothes,Clothes),
                new HouseInterfaces(Vehicles,Vehicles)
            };
            // The names are passed in the same order as elems, so a header index maps to the same
            // section.
            UI.HouseHead.Init(OnClickSection, new string[] { Weapons.Name, Clothes.Name, Vehicles.Name });


            ControllerEnterToBuilding.I.RegistryController(ObjectType.HOUSE, this);
            GarageController.I.VehicleActionWithGarage += OnVehicleActionInGarage;
            GarageController.I.OutFromGarageOnVehicle += OnOutFromGarage;
        }
        private void OnOutFromGarage()
        {
            UI.Active(false);
        }

        #region Events
        /// <summary>
        /// status true stores the vehicle in the given slot, and false removes that slot's item.
        /// </summary>
        private void OnVehicleActionInGarage(IdentifierClass ID, int slot, bool status)
        {
            if (status)
            {
                Vehicles.AddItem(ID, slot);
            }
            else
            {
                Vehicles.RemoveItem(slot);
            }
        }
        /// <summary>
        /// Ignored while the UI is hidden. An available section is shown again. Otherwise the first
        /// available section in list order is shown, and if none is available nothing changes.
        /// </summary>
        private void OnChangeHouseElement(IHouseElement _elem)
        {
            if (!UI.IsActive)
            {
                return;
            }

            if (_elem.IsAvailable)
            {
                UI.SetHouse(GetSelectionCategoryItems(_elem.GetHouseType()), _elem);
            }
            else
            {
                for (int i = 0; i < elems.Count; i++)
                {
                    if (elems[i].HouseElem.IsAvailable)
                    {
                        UI.SetHouse(elems[i].Selector, elems[i].HouseElem);
                        return;
                    }
                }
            }
        }
        #endregion


        #region IBuildingInteractive
        public string WelcomeMessage { get; set; }
        /// <summary>
        /// IDs outside 0 to elems.Count - 1 are ignored. For ID 2 with vehicles unavailable,
        /// weapons is shown if available, else clothes. With no available section, the UI is not
        /// updated.
        /// </summary>
        public void ActiveByID(int ID)
        {
            int count = elems.Count - 1;
            if (ID < 0 || ID > count)
            {
                return;
            }

            if (elems[ID].HouseElem.IsAvailable)
            {
                UI.SetHouse(elems[ID].Selector, elems[ID].HouseElem);
            }
            else
            {
                for (int i = 0; i < elems.Count; i++)
                {
                    if (elems[i].HouseElem.IsAvailable)
                    {
                        UI.SetHouse(elems[i].Selector, elems[i].HouseElem);
                        return;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Unlike ActiveByID, clicking an unavailable section does nothing instead of falling back.
        /// </summary>
        private void OnClickSection(int id)
        {
            if (id < 0 || id >= elems.Count)
            {
                return;
            }

            if (elems[id].HouseElem.IsAvailable)
            {
                UI.SetHouse(elems[id].Selector, elems[id].HouseElem);
            }
        }


        #region MonoBehaviour
        /// <summary>
        /// A second house controller removes only its own component and leaves the GameObject.
        /// </summary>
        private void Awake()
        {
            if (I != null)
            {
                Destroy(this);
                return;
            }

            I = this;
        }

        private void Start()
        {
            Init();
        }
        #endregion
    }
}
