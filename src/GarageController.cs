/*
 * Stores the vehicles the player drives into a garage and brings them back out, keeping the list
 * in StaticData between sessions. A nested SaveElement loads the slot count and the vehicle list
 * when it is built, holds them as SaveVehicleInfo entries and turns them back into text on save.
 * The MonoBehaviour adds an entry when a vehicle is packed and removes one when a vehicle is
 * unpacked. Trigger zones drive the flow: entering the outer zone opens the door if a slot is
 * free, and a vehicle entering the inner zone goes through ControllerEnterToBuilding and then
 * PackVehicle. VehicleActionWithGarage tells listeners about each slot that is filled or emptied.
 */
using System;
using System.Text;
using UnityEngine;

public class GarageController : MonoBehaviour
{
    /// <summary>
    /// Single live instance, set in Awake; any later instance removes itself.
    /// </summary>
    public static GarageController I;

    public const int DefaultCountSlots = 3;

    /// <summary>
    /// Raised with the vehicle's identifier, its slot ID and true when a slot is loaded or filled,
    /// or false when UnpackVehicle empties a slot.
    /// </summary>
    public Action<IdentifierClass, int, bool> VehicleActionWithGarage;
    public Action OutFromGarageOnVehicle;

    /// <summary>
    /// Next slot ID to hand out. It starts at the number of loaded entries, which hold IDs 0 to
    /// count-1, and it only grows, so an unpacked slot's ID is not reused in the same session.
    /// </summary>
    private int maxSlotID;
    /// <summary>
    /// Texts indexed by StatusPackInGarage; only the Full entry is set.
    /// </summary>
    private string[] messages;

    public Transform GaragePosition;
    public Transform PlayerPosition;

    public DoorLerped carDoor;

    public TriggerZone GarageTZ;
    public TriggerZone InnerGarageTZ;
 
    #region inner class

    /// <summary>
    /// Result of PackVehicle; LAST is only used to size the messages array.
    /// </summary>
    enum StatusPackInGarage
    {
        OK = 0,
        Full,
        Error,
        LAST
    }
    /// <summary>
    /// Saved record of one vehicle. After the base constructor runs, Type is overwritten with the
    /// category and ID with the vehicle type, so readers must treat Type as a CategoryVehicle.
    /// </summary>
    private class SaveVehicleInfo : IdentifierClass
    {
        public byte[] Color;
        public CategoryVehicle Category;
        public int SlotID;

        public SaveVehicleInfo(CategoryVehicle category, string name, int type, int slotID, byte[] color = null) : base(type, -1, name)
        {
            Category = category;
            SlotID = slotID;
            Type = (int)category;
            ID = type;

            // A missing or short color falls back to opaque white; otherwise the first four bytes
            // are copied into a new array, so the caller's array is not kept.
            if (color == null || color.Length < 4)
            {
                Color = new byte[4] { 255, 255, 255, 255 };
            }
            else
            {
                Color = new byte[4] { color[0], color[1], color[2], color[3] };
            }
        }

        public SaveVehicleInfo(CategoryVehicle category, string name, int type, int slotID, Color32 color) : base(type, -1, name)
        {
            Type = (int)category;
            ID = type;
            Category = category;
            SlotID = slotID;
            Color = new byte[4] { color.r, color.g, color.b, color.a };
        }

        /// <summary>
        /// Writes into the existing 4-byte array instead of replacing it.
        /// </summary>
        public void SetColor(Color32 color)
        {
            Color[0] = color.r;
            Color[1] = color.g;
            Color[2] = color.b;
            Color[3] = color.a;
        }

        public Color32 GetColor()
        {
            return new Color32(Color[0], Color[1], Color[2], Color[3]);
        }
    }

    /// <summary>
    /// Owns the saved garage list and slot count, which are stored under two StaticData keys.
    /// </summary>
    private class SaveElement
    {
        private const string NameElem = "HouseVehicles";
        private const string NameCount = "CountHouseVehicles";

        private const char sep = '|';
        private const char sep2 = '_';
        private const char sep3 = ';';
        private const int capacity = 39;

        public System.Collections.Generic.List<SaveVehicleInfo> SaveInfo;
        private StringBuilder sb;

        private int countSlots;

        /// <summary>
        /// Sizes the list and the string builder from capacity, then loads the saved data at once
        /// through Init.
        /// </summary>
        public SaveElement(int capacity)
        {
            SaveInfo = new System.Collections.Generic.List<SaveVehicleInfo>(capacity);
            sb = new StringBuilder(capacity * capacity > 0 ? capacity : 1);
            Init();
        }

        public int CountSlots
        {
            get { return countSlots; }
            set { countSlots = value; }
        }

        public void Add(CategoryVehicle category, string name, int type, int slotID, Color32 color)
        {
            SaveInfo.Add(new SaveVehicleInfo(category, name, type, slotID, color));
        }
        /// <summary>
        /// Matches on ID, which holds the vehicle type. The scan runs from the end, so the newest
        /// match wins; returns null if nothing matches.
        /// </summary>
        public SaveVehicleInfo Get(int type)
        {
            for (int i = SaveInfo.Count - 1; i >= 0; i--)
            {
                if (SaveInfo[i].ID == type) return SaveInfo[i];
            }
            return null;
        }
        public SaveVehicleInfo GetBySlotID(int slotID)
        {
            for (int i = SaveInfo.Count - 1; i >= 0; i--)
            {
                if (SaveInfo[i].SlotID == slotID) return SaveInfo[i];
            }
            return null;
        }
        /// <summary>
        /// Removes only the newest entry with that slot ID.
        /// </summary>
        public void RemoveSlot(int slotID)
        {
            for (int i = SaveInfo.Count - 1; i >= 0; i--)
            {
                if (SaveInfo[i].SlotID == slotID)
                {
                    SaveInfo.RemoveAt(i);
                    break;
                }
            }
        }
        public SaveVehicleInfo GetAndRemoveBySlot(int slotID)
        {
            for (int i = SaveInfo.Count - 1; i >= 0; i--)
            {
                if (SaveInfo[i].SlotID == slotID)
                {
                    var info = SaveInfo[i];
                    SaveInfo.RemoveAt(i);
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a default Color32, with every channel zero, when no entry has the slot.
        /// </summary>
        public Color32 GetColorBySlotID(int slot)
        {
            for (int i = SaveInfo.Count - 1; i >= 0; i--)
            {
                if (SaveInfo[i].SlotID == slot)
                {
                    var elem = SaveInfo[i];
                    return elem.GetColor();
                }
            }
            return new Color32();
        }
        /// <summary>
        /// The count is loaded before the list because Load stops after countSlots entries. Any
        /// earlier records under both keys are then removed and added again, with Save and the
        /// current count as the functions that supply their values.
        /// </summary>
        private void Init()
        {
            LoadCount(StaticData.GetElement(NameCount, DefaultCountSlots.ToString()));
            Load(StaticData.GetElement(NameElem, string.Empty));
            StaticData.RemoveRecord(NameElem);
            StaticData.RemoveRecord(NameCount);
            StaticData.AddSaveRecord(NameElem, null, Save, false);
            StaticData.AddSaveRecord(NameCount, null, () => { return countSlots.ToString(); }, false);
        }

        /// <summary>
        /// An unparsable or negative count falls back to DefaultCountSlots. Zero is kept, and it
        /// makes the garage always full.
        /// </summary>
        private void LoadCount(string output)
        {
            if (!int.TryParse(output, out countSlots))
            {
                countSlots = DefaultCountSlots;
            }
            if (countSlots < 0)
            {
                countSlots = DefaultCountSlots;
            }
        }

        /// <summary>
        /// Joins the entries with ';' and leaves no separator at the end. Each entry is written as
        /// category|name|id|r_g_b_a, so two entries give
        /// "A|n1|7|255_0_0_255;B|n2|3|255_255_255_255". The shared builder is cleared after use,
        /// and an empty list gives an empty string.
        /// </summary>
        private string Save()
        {
            if (SaveInfo == null) return string.Empty;
            int length = SaveInfo.Count;
            for (int i = 0; i < length - 1; i++)
            {
                GetStringOneElement(SaveInfo[i]);
                sb.Append(sep3);
            }
            if (length > 0) GetStringOneElement(SaveInfo[length - 1]);
            var output = sb.ToString(0, sb.Length);
            sb.Remove(0, sb.Length);
            return output;
        }

        private void GetStringOneElement(SaveVehicleInfo info)
        {
            sb.Append(info.Category).Append(sep).Append(info.Name).Append(sep)
                .Append(info.ID).Append(sep).Append(info.Color[0]).Append(sep2)
                .Append(info.Color[1]).Append(sep2).Append(info.Color[2]).Append(sep2)
                .Append(info.Color[3]);
        }

        /// <summary>
        /// Parses one category|name|id|r_g_b_a entry. An entry is dropped if it has too few fields,
        /// a non-numeric id, or a color part that is not four bytes. The slot ID is the current
        /// list count, so the kept entries get 0, 1, 2 in order even when some entries were
        /// dropped.
        /// </summary>
        private void SetOneElement(string str)
        {
            var elem = str.Split(sep);
            if (elem.Length < 4) return;

            // The category is matched by its enum name, ignoring case.
            var category = (CategoryVehicle)Enum.Parse(typeof(CategoryVehicle), elem[0], true);
            var name = elem[1];

            int id;
            if (!int.TryParse(elem[2], out id))
                return;

            var arr = elem[3].Split(sep2);
            if (arr.Length < 4)
                return;

            var output = new byte[4];
            for (int i = 0; i < output.Length; i++)
            {
                if (!byte.TryParse(arr[i], out output[i])) return;
            }

            SaveInfo.Add(new SaveVehicleInfo(category, name, id, SaveInfo.Count, output));
        }

        /// <summary>
        /// Only the first countSlots entries are parsed: with a count of 3 and five saved entries,
        /// the last two are left out.
        /// </summary>
        private void Load(string output)
        {
            if (string.IsNullOrEmpty(output))
                return;
            var arr = output.Split(sep3);
            if (arr.Length == 0)
            {
                return;
            }
            for (int i = 0, length = Math.Min(arr.Length, countSlots); i < length; i++)
            {
                SetOneElement(arr[i]);
            }
        }
    }

    #endregion

    private SaveElement saveElement;

    /// <summary>
    /// maxSlotID continues after the loaded entries, so new slot IDs don't collide with them.
    /// </summary>
    private void InitSave()
    {
        saveElement = new SaveElement(6);
        maxSlotID += saveElement.SaveInfo.Count;
    }

    private void Awake()
    {
        if (I != null)
        {
            Destroy(this);
            return;
        }

        I = this;

        InitSave();

        messages = new string[(int)StatusPackInGarage.LAST];
        messages[(int)StatusPackInGarage.Full] = StaticData.RUL ? "Гараж полон" : "Garage is full";
    }

    /// <summary>
    /// Announces each loaded vehicle to listeners. The list index serves as the slot ID because
    /// loading assigns slot IDs by position.
    /// </summary>
    void Start()
    {
        for (int i = saveElement.SaveInfo.Count - 1; i >= 0; i--)
        {
            var info = saveElement.SaveInfo[i];
            if (VehicleActionWithGarage != null) VehicleActionWithGarage(info, i, true);
        }
    }

    /// <summary>
    /// Entering the outer zone checks for space and opens the door, and leaving it closes the door.
    /// A vehicle entering the inner zone starts the packing flow.
    /// </summary>
    private void OnEnable()
    {
        GarageTZ.Enter += CheckSpaceInGarage;
        GarageTZ.Exit += carDoor.CloseDoor;

        InnerGarageTZ.EnterSender += OnTriggerZoneEnter;
    }

    private void OnDisable()
    {
        GarageTZ.Enter -= CheckSpaceInGarage;
        GarageTZ.Exit -= carDoor.CloseDoor;

        InnerGarageTZ.EnterSender -= OnTriggerZoneEnter;
    }

    /// <summary>
    /// Runs as the building-entry callback. The player is moved to PlayerPosition whatever
    /// PackVehicle returns, and a message is shown only when the garage is full.
    /// </summary>
    private void OpenGarage(VehicleInfo vehicle)
    {
        var status = PackVehicle(vehicle);
        if (status == StatusPackInGarage.Full)
            Messages(StatusPackInGarage.Full);

        MonoSingleton<PlayerController>.I.PlayerTarget.TF.position = PlayerPosition.position;
    }

    /// <summary>
    /// Null gives Error and a count equal to CountSlots gives Full. Otherwise the vehicle is
    /// recorded under maxSlotID with its material color (white if it has no material), listeners
    /// are told, and then the ID advances.
    /// </summary>
    private StatusPackInGarage PackVehicle(VehicleInfo vehicle)
    {
        Debug.LogError("PackVehicle vehicle=" + vehicle);
        if (vehicle == null) return StatusPackInGarage.Error;
        var count = saveElement.SaveInfo.Count;
        Debug.LogError("PackVehicle count=" + count);
        Debug.LogError("PackVehicle saveElement.CountSlots=" + saveElement.CountSlots);
        if (saveElement.CountSlots == count)
        {
            return StatusPackInGarage.Full;
        }
        saveElement.Add(vehicle.VehicleType, vehicle.ID.Name, vehicle.ID.ID, maxSlotID,
                        vehicle.Details.ModelMaterial == null ? Color.white : vehicle.Details.ModelMaterial.color);
        if (VehicleActionWithGarage != null) VehicleActionWithGarage(vehicle.ID, maxSlotID, true);
        maxSlotID++;

        // The player is forced out of the vehicle before its GameObject is destroyed.
        GetOutOfVehicle();

        Destroy(vehicle.GO, 0f);

        return StatusPackInGarage.OK;
    }

    private void CheckSpaceInGarage()
    {
        if (saveElement.CountSlots == saveElement.SaveInfo.Count)
        {
            Messages(StatusPackInGarage.Full);
            return;
        }
        carDoor.OpenDoor();
    }

    /// <summary>
    /// Statuses past the end of messages are ignored; the text stays on screen for 5 seconds.
    /// </summary>
    private void Messages(StatusPackInGarage status)
    {
        if ((int)status >= messages.Length) return;
        DialogViewer.I.ManualShow(messages[(int)status], false, 5f);
    }

    VehicleInfo CreateVehicle(CategoryVehicle category, int type, Color color)
    {
        return VehiclesMiscStaticData.CreateVehicleWithColor((int)category, type, GaragePosition.position, GaragePosition.rotation, color);
    }

    #region UIGarage Control

    /// <summary>
    /// Enters the garage interior at once; when a vehicle is given, OpenGarage runs as the entry
    /// callback.
    /// </summary>
    public void ShowGarageImmediate(VehicleInfo veh = null)
    {
        ControllerEnterToBuilding.I.EnterToInteractiveImmediate(ObjectType.HOUSE, (int)InteractiveObjectID.GARAGE, () => { if (veh != null) OpenGarage(veh); });
    }

    public void Active(bool state)
    {
        InnerGarageTZ.Active(state);
    }

    public bool TryPackVehicle(VehicleInfo vehicle)
    {
        return PackVehicle(vehicle) == StatusPackInGarage.OK;
    }

    /// <summary>
    /// A GameObject without VehicleInfo reaches PackVehicle as null and gives false.
    /// </summary>
    public bool TryPackVehicle(GameObject vehicle)
    {
        if (vehicle == null) return false;
        return vehicle != null && TryPackVehicle(vehicle.GetComponent<VehicleInfo>());
    }

    /// <summary>
    /// A slot that isn't found is ignored. The inner zone handler is detached before the vehicle is
    /// spawned at GaragePosition, so no zone entries are handled while unpacking, and it is
    /// attached again one second later.
    /// </summary>
    public void UnpackVehicle(int slot)
    {
        var data = saveElement.GetAndRemoveBySlot(slot);
        if (data == null) return;
        if (VehicleActionWithGarage != null) VehicleActionWithGarage(data, slot, false);

        InnerGarageTZ.EnterSender -= OnTriggerZoneEnter;

        // Type holds the category (see SaveVehicleInfo); the player is seated in the newly created
        // vehicle.
        SeatInVehicle(CreateVehicle((CategoryVehicle)data.Type, data.ID, data.GetColor()));

        if (OutFromGarageOnVehicle != null) OutFromGarageOnVehicle();

        if (GarageTZ) GarageTZ.UseExit();
        // Called by name, so the method name must stay as it is written.
        Invoke("ResetTriggerZoneAfterUnpack", 1f);
    }

    [Obfuscator.Attribute.DoNotRename]
    void ResetTriggerZoneAfterUnpack()
    {
        InnerGarageTZ.EnterSender += OnTriggerZoneEnter;
    }

    /// <summary>
    /// Builds a display model for a stored slot and tints it with the saved color when it has a
    /// RandomVehicleColor child; returns null when the slot is empty.
    /// </summary>
    public GameObject CreateModelVehicleFromGarage(int Slot)
    {
        var data = saveElement.GetBySlotID(Slot);
        if (data == null) return null;
        var model = VehiclesMiscStaticData.CreateInstanceVehicleByID(data.Category, data.ID, PrefabTypeVehicle.Model);

        if (model != null)
        {
            var randomModule = model.GetComponentInChildren<RandomVehicleColor>();
            if (randomModule != null)
            {
                randomModule.Set(true, data.GetColor());
            }
        }
        return model;
    }

    #endregion

    /// <summary>
    /// Ignores objects without VehicleInfo and vehicles flagged BlockEnterToGarage. Any other
    /// vehicle goes through the building entry and then OpenGarage.
    /// </summary>
    private void OnTriggerZoneEnter(GameObject vehicle)
    {
        var veh = vehicle.GetComponent<VehicleInfo>();
        if (veh == null) return;
        if (veh.Details.BlockEnterToGarage) return;
        ControllerEnterToBuilding.I.EnterToInteractive(ObjectType.HOUSE, (int)InteractiveObjectID.GARAGE, () => { OpenGarage(veh); });
    }

    private void GetOutOfVehicle()
    {
        MonoSingleton<PlayerController>.I.VehicleControl.ForceGetOutOfVehicle(true);
    }

    private void SeatInVehicle(VehicleInfo obj)
    {
        MonoSingleton<PlayerController>.I.VehicleControl.ForceSeatInVehicle(obj, false);
    }

    private void OnTriggerZoneExit()
    {
        InnerGarageTZ.StopCallEvent = false;
    }
}
