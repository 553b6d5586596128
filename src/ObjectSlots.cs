/*
 * A generic set of slots found by id, with operations that pass through to the slot: read, equip,
 * unequip, add and remove. Every operation first looks up the slot, and a missing slot gives
 * false.
 */
using System;
using System.Collections.Generic;

public abstract class ObjectSlots<T, T2> : ObjectsFamily<T2> where T2 : Slot<T>
{
    public ObjectSlots(IPoolByIntIDSimpleReturn<T2> pool, int cap = 10)
        : base(pool, cap)
    {
    }

    public bool GetSlot(int slot, out T obj)
    {
        T2 slotObj;
        bool result = TryGetObject(slot, out slotObj);
        // True means only that the slot exists; an empty slot still returns true, with its null or
        // default object.
        obj = result ? slotObj.Object : default(T);
        return result;
    }

    public bool UnequipSlot(int slot)
    {
        return InnerChangeStateSlot(slot, false);
    }

    public bool EquipSlot(int slot)
    {
        return InnerChangeStateSlot(slot, true);
    }

    private bool InnerChangeStateSlot(int slot, bool state)
    {
        T2 slotObj;
        bool result = TryGetObject(slot, out slotObj);
        if (result)
            result = state ? slotObj.Equip() : slotObj.Unequip();
        return result;
    }

    public bool AddObjectToSlot(int idSlot, T addObj)
    {
        // Null objects are rejected before the lookup.
        if (addObj == null)
            return false;

        T2 slotObj;
        bool result = TryGetObject(idSlot, out slotObj);
        // Fails if the slot is missing or the slot refuses the object, for example when it is
        // already filled.
        return result && slotObj.Add(addObj);
    }

    public bool RemoveSlot(int idSlot, out T obj)
    {
        T2 slotObj;
        bool result = TryGetObject(idSlot, out slotObj);
        // The result reports whether the slot exists, not whether anything was removed. obj falls
        // back to default when the slot is missing or its Remove fails.
        if (!result || !slotObj.Remove(out obj))
            obj = default(T);

        return result;
    }
}
