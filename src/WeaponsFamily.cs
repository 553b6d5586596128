/*
 * One weapon family holds the player's weapons of one subtype and keeps which one is chosen.
 * Adding the first weapon makes it the chosen one. Removing the chosen weapon moves the choice to
 * the first stored weapon, or clears it when none are left. Count includes only weapons whose
 * Available is above zero, so every emptiness test here follows availability.
 */
using UnityEngine;

public sealed class WeaponsFamily : ImprovedObjectsFamily<GlobalWeapon>, 
                                    IPoolByIntIDSimpleReturn<GlobalWeapon>
{
    public WeaponsFamily(int subtype, int capacity = 5)
        : base(subtype, null, capacity)
    {
        ObjectModule = this;
    }

    protected override bool CheckID(int id, GlobalWeapon obj)
    {
        // Weapons are matched by their info's ID.
        return obj.Info.ID == id;
    }

    public override bool AddObject(int id)
    {
        // Count is read before the add, so the choice moves only when no available weapon was
        // held. For example, adding id 7 to an empty family makes 7 the chosen weapon.
        int countBeforeAdd = Count;
        if (base.AddObject(id))
        {
            if (countBeforeAdd == 0)
                curChosenType = id;
            return true;
        }
        return false;
    }

    public override bool RemoveObject(int id)
    {
        if (base.RemoveObject(id))
        {
            if (curChosenType == id)
            {
                // With no available weapons left, the choice is cleared to -1. Otherwise the TYPE
                // of the weapon at index 0 takes it.
                if (Count == 0)
                    curChosenType = -1;
                else
                    curChosenType = Objects[0].TYPE;
            }
            return true;
        }
        return false;
    }

    public override int Count
    {
        get
        {
            int result = 0;
            // Scans the stored entries below lastIndex and skips weapons whose Available is zero.
            for (int i = lastIndex - 1; i >= 0; i--)
            {
                var obj = Objects[i];
                if (obj.Available > 0)
                    result++;
            }
            return result;
        }
    }

    private int curChosenType = -1;
    public int CurrentChosenType { get { return curChosenType; } }

    public bool SetCurrentChosenType(int id)
    {
        int i;
        // Unknown ids leave the choice unchanged and return false.
        bool result = GetIndexByID(id, out i);
        if (result)
            curChosenType = id;

        return result;
    }

    public int GetAll(ref GlobalWeapon[] allCurrentChoosedInFamilies, int curCount) 
    {
        if (allCurrentChoosedInFamilies == null || allCurrentChoosedInFamilies.Length == 0)
            return 0;

        int length = allCurrentChoosedInFamilies.Length;
        int count = 0;
        for (int f = lastIndex - 1; f >= 0; f--)
        {
            if (Objects[f].Available <= 0)
                continue;
            // curCount is the position in the shared array where this family starts writing. It
            // stops at the end of the array, so it may add fewer weapons than it holds.
            if (curCount + count >= length) break;
            allCurrentChoosedInFamilies[curCount + count] = Objects[f];
            count++;
        }

        return count;
    }

    public GlobalWeapon CurrentChosen
    {
        get { return GetObject(curChosenType); }
    }

    public bool Return(GlobalWeapon obj)
    {
        return true;
    }

    public GlobalWeapon Get(int id)
    {
        // Builds a new WeaponInfo from the static full info's inner WeaponInfo, so each
        // GlobalWeapon gets its own info object.
        WeaponInfo _info = new WeaponInfo(StaticDataObjects.Weapons.GetInfo<FullWeaponInfo>(id).Info);
        return new GlobalWeapon(_info);
    }

    public bool TryGet(int id, out GlobalWeapon obj)
    {
        obj = Get(id);
        return obj != null;
    }
}
