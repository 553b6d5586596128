/*
 * Groups the player's weapons into families, one per subtype, and tracks the chosen weapon in
 * each. The class is its own family pool and its own switcher, mapping a weapon type to its
 * subtype through the weapon static data. The fill methods copy chosen or owned weapons into a
 * caller's array. They walk the families from last to first, stop when the array is full and
 * return how many entries they wrote.
 */
using UnityEngine;

public sealed class WeaponFamilies : Families<WeaponsFamily, GlobalWeapon>, 
                                      IPoolByIntIDSimpleReturn<WeaponsFamily>, ISwitcherIDs
{
    public WeaponFamilies(int cap = 5) 
        : base(1, null, null, cap) 
    { 
        ObjectModule = this;
        switcher = this;
    }

    protected override bool CheckID(int id, WeaponsFamily obj)
    {
        return obj.ID == id;
    }

    public bool SetCurrentChosenSubtype(int type, int subtype)
    {
        WeaponsFamily swf;
        // Looks the family up by subtype, then chooses the type inside it. Returns false if there
        // is no such family or the family does not hold that type.
        return TryGetObject(subtype, out swf) && swf.SetCurrentChosenType(type);
    }

    public bool SetCurrentChosenSubtypeByType(int type)
    {
        int supType;
        // Resolves the subtype from the type first, so callers need only the weapon type.
        return SubtypeByType(type, out supType) && SetCurrentChosenSubtype(type, supType);
    }

    public bool CheckCurrentChosenSubtype(int subtype)
    {
        WeaponsFamily swf;
        // Only checks that a family exists for the subtype; the chosen weapon is not inspected.
        return TryGetObject(subtype, out swf);
    }

    public GlobalWeapon GetChosenWeapon(int subtype)
    {
        WeaponsFamily swf;
        // Returns null when there is no family for the subtype.
        return TryGetObject(subtype, out swf) ? swf.CurrentChosen : null;
    }

    public int GetCurrentChoosedInFamilies(ref GlobalWeapon[] allCurrentChoosedInFamilies)
    {
        if (allCurrentChoosedInFamilies == null || allCurrentChoosedInFamilies.Length == 0)
            return 0;

        int length = allCurrentChoosedInFamilies.Length;
        int count = 0;
        // Families with no choice (-1) are skipped and use no array slot. For example, with an
        // array of 2 and three families that have choices, the last two families fill it and the
        // method returns 2.
        for (int f = Count - 1; f >= 0; f--)
        {
            if (count == length) break;
            WeaponsFamily swf = Objects[f];
            if (swf.CurrentChosenType != -1)
                allCurrentChoosedInFamilies[count++] = swf.CurrentChosen;
        }

        return count;
    }

    public int GetAllWeaponsInFamily(int subtype, ref GlobalWeapon[] allCurrentChoosedInFamilies) 
    {
        if (allCurrentChoosedInFamilies == null || allCurrentChoosedInFamilies.Length == 0)
            return 0;

        WeaponsFamily swf;
        // Writes from index 0 onward, overwriting the start of the array.
        return TryGetObject(subtype, out swf) ? swf.GetAll(ref allCurrentChoosedInFamilies, 0) : 0;
    }

    public int GetAllWeapons(ref GlobalWeapon[] allCurrentChoosedInFamilies) 
    {
        if (allCurrentChoosedInFamilies == null || allCurrentChoosedInFamilies.Length == 0)
            return 0;

        int length = allCurrentChoosedInFamilies.Length;
        int count = 0;
        for (int f = Count - 1; f >= 0; f--)
        {
            if (count == length) break;
            // Each family writes after the entries already filled, starting at count, and returns
            // how many it added, so the array fills without gaps.
            count += Objects[f].GetAll(ref allCurrentChoosedInFamilies, count);
        }

        return count;
    }

    public bool Return(WeaponsFamily obj)
    {
        return true;
    }

    public WeaponsFamily Get(int id)
    {
        return new WeaponsFamily(id);
    }

    public bool TryGet(int id, out WeaponsFamily obj)
    {
        obj = Get(id);
        return obj != null;
    }

    public bool OneIdToOtherId(int id, out int otherID)
    {
        return StaticDataObjects.Weapons.SubtypeByType(id, out otherID);
    }
}
