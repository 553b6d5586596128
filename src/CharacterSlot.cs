/*
 * A slot that holds at most one GameObject. Add and Remove decide what it holds, while Equip and
 * Unequip only switch that object's active state. Add refuses null and refuses a filled slot, so
 * the old object must be removed first.
 */
using System;
using UnityEngine;

public class CharacterSlot : Slot<GameObject>
{
    public CharacterSlot(int id) : base(id) { }

    public override bool Add(GameObject obj)
    {
        if (obj == null)
            return false;

        if (Object != null)
            return false;

        Object = obj;
        return true;
    }

    public override bool Remove(out GameObject obj) 
    {
        // obj is set even when the slot is empty, in which case it is the null current object.
        obj = Object;
        if (Object == null)
            return false;

        Object = null;
        return true;
    }

    public override bool Check()
    {
        return Object != null;
    }

    public override bool Equip()
    {
        bool result = Object != null;
        if (result)
            Object.SetActive(true);
        return result;
    }

    public override bool Unequip()
    {
        bool result = Object != null;
        if (result)
            Object.SetActive(false);

        return result;
    }
}
