/*
 * Holds a character's weapons, grouped into families by subtype, and tracks which weapon is chosen
 * in each family and which one is current. It also equips weapon objects into two fixed character
 * slots. Adding, removing, choosing and switching weapons all go through WeaponFamilies, keyed by
 * weapon type, and the inventory relays the weapons' change events outward. Each added weapon's
 * Change raises ChangeWeaponData, and the current weapon's Change also raises
 * ChangeCurrentWeaponData. The constructor passes the slots to Init, which rejects null.
 */
using UnityEngine;

public class WeaponInventory
{
    CharacterSlots slots;
    WeaponFamilies Weapons;

    CharacterAnchors anchors;

    GlobalWeapon currentWeapon;

    /// <summary>
    /// Slot indices that UnequipAll and RemoveSlots clear, and that Equip empties before filling
    /// its own slot.
    /// </summary>
    int defSlot1 = 5;
    int defSlot2 = 4;

    public WeaponInventory(CharacterSlots slots)
    {
        this.Weapons = new WeaponFamilies(5);
        Init(slots);
    }
    public event System.Action<GlobalWeapon> ChangeWeaponData;
    public event System.Action ChangeCurrentWeaponData;
    public event System.Action ChangeCurrentWeapon;
    public event System.Action<GlobalWeapon> ChangeChosenWeapon;
    public event System.Action<GlobalWeapon> ChangeWeaponSkin;

    public event System.Action<WeaponInventory> Change;

    /// <summary>
    /// -1 means no weapon is current; the subtype properties return the same value.
    /// </summary>
    public int CurrentTypeWeapon { get { return currentWeapon == null ? -1 : currentWeapon.TYPE; } }
    public int CurrentSubTypeWeapon { get { return currentWeapon == null ? -1 : currentWeapon.SUBTYPE; } }

    public WeaponsSubTypes CurrentSubTypeWeaponEnum { get { return currentWeapon == null ? (WeaponsSubTypes)(-1) : (WeaponsSubTypes)currentWeapon.SUBTYPE; } }

    public GlobalWeapon CurrentWeapon { get { return currentWeapon; } }

    public void Init(CharacterSlots curSlots)
    {
        if (curSlots == null) throw new System.NullReferenceException();
        slots = curSlots;
    }

    public GlobalWeapon GetWeapon(WeaponsKinds kind)
    {
        return Weapons.GetObjectByType((int)kind);
    }
    public GlobalWeapon GetCurrentChooseWeaponInFamily(WeaponsSubTypes subtype)
    {
        return Weapons.GetChosenWeapon((int)subtype);
    }
    /// <summary>
    /// Fills the caller's array with the chosen weapon of each family and returns how many entries
    /// are valid. Because the array is passed by ref, the callee may replace it.
    /// </summary>
    public int GetChoosedInFamilies(ref GlobalWeapon[] weapons)
    {
        int countFamilies = Weapons.GetCurrentChoosedInFamilies(ref weapons);
        return countFamilies;
    }

    public bool CheckChosenInFamily(WeaponsSubTypes subtype)
    {
        int sub = (int)subtype;
        return Weapons.CheckCurrentChosenSubtype(sub);
    }
    public bool CheckChosenInFamily(WeaponsKinds Kind)
    {
        int type = (int)Kind;
        int sub;
        // Returns false when the type maps to no subtype, without consulting the families.
        return StaticDataObjects.Weapons.SubtypeByType(type, out sub) ? Weapons.CheckCurrentChosenSubtype(sub) : false;
    }
    public bool Check(WeaponsKinds kind)
    {
        return Weapons.CheckByType((int)kind);
    }


    public int GetAll(ref GlobalWeapon[] weapons)
    {
        return Weapons.GetAllWeapons(ref weapons);
    }
    public int GetAllWeaponInFamily(WeaponsSubTypes subtype, ref GlobalWeapon[] weapons)
    {
        return Weapons.GetAllWeaponsInFamily((int)subtype, ref weapons);
    }



    public bool ChangeSkin(WeaponsKinds kind, int skin)
    {
        // Only negative skin ids are rejected here.
        if (skin < 0) return false;
        var weapon = Weapons.GetObjectByType((int)kind);
        if (weapon != null)
        {
            weapon.SkinID = skin; return true;
        }
        return false;
    }
    public bool TryAddWeapon(WeaponsKinds kind, out GlobalWeapon weapon)
    {
        var type = (int)kind;
        var count = Weapons.Count;
        if (Weapons.AddObjectByType(type))
        {
            // The first weapon added to an empty inventory becomes chosen in its family. For
            // example, with Count 0, adding a pistol marks it chosen, while a later weapon of the
            // same family is not chosen by this method.
            if (count == 0) Weapons.SetCurrentChosenSubtypeByType(type);
            weapon = Weapons.GetObjectByType(type);
            // Removing the handler before adding it keeps the relay attached once, even if the
            // same weapon object comes back again.
            weapon.Change -= OnChangeWeaponData;
            weapon.Change += OnChangeWeaponData;
            if (Change != null) Change.Invoke(this);
            return true;
        }
        weapon = null;
        return false;
    }

    public void AddWeapon(WeaponsKinds kind)
    {
        GlobalWeapon weapon;
        TryAddWeapon(kind, out weapon);
    }
    public void RemoveWeapon(WeaponsKinds kind)
    {
        GlobalWeapon weapon;
        TryRemoveWeapon(kind, out weapon);
    }
    public bool TryRemoveWeapon(WeaponsKinds kind, out GlobalWeapon weapon)
    {
        var type = (int)kind;
        if (Weapons.RemoveObjectByType(type, out weapon))
        {
            // Detaches the relay so the removed weapon no longer raises ChangeWeaponData.
            weapon.Change -= OnChangeWeaponData;
            if (Change != null) Change.Invoke(this);
            return true;
        }
        weapon = null;
        return false;
    }

    public void ChooseWeaponInFamily(WeaponsKinds kind)
    {
        var type = (int)kind;
        if (Weapons.SetCurrentChosenSubtypeByType(type))
        {
            var chosen = GetWeapon(kind);
            if (currentWeapon != null)
            {
                // If the new choice belongs to the current weapon's family, the chosen weapon
                // there now differs from the current one, so the current weapon switches to it. A
                // choice in another family leaves the current weapon as it is.
                var current = Weapons.GetChosenWeapon(currentWeapon.SUBTYPE);
                if (current != null && current.TYPE != currentWeapon.TYPE)
                {
                    SetCurrentWeapon((WeaponsKinds)current.TYPE);
                }
            }
            if (ChangeChosenWeapon != null) ChangeChosenWeapon.Invoke(chosen);
        }
    }
    public void SetCurrentWeapon(WeaponsKinds kind)
    {
        var type = (int)kind;
        // Switching to the weapon that is already current does nothing and raises no event.
        if (CurrentTypeWeapon == type) return;
        // Making a weapon current also makes it the chosen one in its family. If that call fails,
        // nothing changes.
        if (Weapons.SetCurrentChosenSubtypeByType(type))
        {
            if (currentWeapon != null)
            {
                // Moves the current-weapon relay from the old weapon to the new one, so only the
                // current weapon raises ChangeCurrentWeaponData.
                currentWeapon.Change -= OnChangeCurrentWeapon;
            }
            currentWeapon = Weapons.GetObjectByType(type);
            currentWeapon.Change += OnChangeCurrentWeapon;
            if (ChangeCurrentWeapon != null) ChangeCurrentWeapon.Invoke();
        }
    }
    void OnChangeWeaponData(GlobalWeapon weapon)
    {
        if (ChangeWeaponData != null) ChangeWeaponData.Invoke(weapon);
    }
    void OnChangeCurrentWeapon(GlobalWeapon weapon)
    {
        if (ChangeCurrentWeaponData != null) ChangeCurrentWeaponData.Invoke();
    }
    public bool CheckSlot(ClothesSlotType slot, out GameObject go)
    {
        return slots.GetSlot((int)slot, out go);
    }

    public void UnequipAll()
    {
        slots.UnequipSlot(defSlot1);
        slots.UnequipSlot(defSlot2);
    }

    public void RemoveSlots()
    {
        GameObject go;
        // Each default slot's object is destroyed only when the slot reports a removal and
        // actually held an object.
        if (slots.RemoveSlot(defSlot1, out go) && go != null)
            GameObject.Destroy(go, 0);
        if (slots.RemoveSlot(defSlot2, out go) && go != null)
            GameObject.Destroy(go, 0);
    }

    public void Equip(int slot, GameObject go)
    {
        // Both default slots are emptied before the new object is placed, so only one of these
        // weapon objects stays equipped.
        RemoveSlots();
        slots.AddObjectToSlot(slot, go);
    }

    public void SetUnlimitedAmmo(WeaponsKinds kind, bool unlimit = true)
    {
        var weapon = Weapons.GetObjectByType((int)kind);
        if (weapon != null)
        {
            weapon.SetUnlimitAmmo(unlimit);
        }
    }

    public void SetCurrentWeapon(WeaponsSubTypes subtype)
    {
        var type = (int)subtype;
        // Returns early when the current weapon already has this subtype. Otherwise it switches to
        // that family's chosen weapon, if there is one.
        if (CurrentSubTypeWeapon == type) return;
        var weapon = Weapons.GetChosenWeapon((int)subtype);
        if (weapon != null)
        {
            SetCurrentWeapon((WeaponsKinds)weapon.TYPE);
        }
    }

    public void AddWeaponAmmo(WeaponsKinds weaponKind, int count, bool reloadCage = false)
    {
        GlobalWeapon weapon;
        // Kinds that are not in the inventory are ignored, with no error.
        if (Weapons.TryGetObjectByType((int)weaponKind, out weapon))
        {
            weapon.AddCountAmmo(count);
            if (reloadCage) weapon.ReloadCage();
        }
    }
    public void AddWeaponCages(WeaponsKinds weaponKind, int count, bool reloadCage = false)
    {
        GlobalWeapon weapon;
        if (Weapons.TryGetObjectByType((int)weaponKind, out weapon))
        {
            weapon.AddCages(count);
            if (reloadCage) weapon.ReloadCage();
        }
    }

    /// <summary>
    /// Buffer sized to the number of weapon kinds and reused across calls by both bulk methods
    /// below.
    /// </summary>
    GlobalWeapon[] _ws;
    GlobalWeapon[] AllWeapons
    {
        get
        {
            if(_ws == null) _ws = new GlobalWeapon[WeaponStaticData.CountKinds];
            return _ws;
        }
    }

    public void AddAllWeaponAmmo(int count)
    {
        if (_ws == null) _ws = new GlobalWeapon[WeaponStaticData.CountKinds];
        // Only the first c entries are visited, so stale entries left by an earlier, larger fill
        // are ignored.
        var c = GetAll(ref _ws);
        for (int i = 0; i < c; i++)
        {
            if (_ws[i] != null)
                _ws[i].AddCountAmmo(count);
        }
    }

    public void AddAllWeaponCages(int count)
    {
        // A count of zero returns before the buffer is touched.
        if (count == 0) return;
        var ws = AllWeapons;
        var c = GetAll(ref ws);
        for (int i = 0; i < c; i++)
        {
            if (ws[i]!= null)
                ws[i].AddCages(count);
        }
    }
}
