/*
 * One costume family holds the costume infos of one subtype, taken from the cloth static data, and
 * remembers which costume in it is currently chosen.
 */
using UnityEngine;

public sealed class ClothFamily : ImprovedObjectsFamily<ClothInfo>, 
                                  IPoolByIntIDSimpleReturn<ClothInfo>
{
    public ClothFamily(int type, int defCurrent = -1, int capacity = 5)
        : base(type, null, capacity)
    {
        ObjectModule = this;
        // defCurrent is stored as given and is not checked against the family; -1 means nothing is
        // chosen.
        curChooseType = defCurrent;
    }

    private int curChooseType;

    public int CurrentChooseType { get { return curChooseType; } }

    public bool ChangeCurrentChooseType(int id)
    {
        // Passing -1 clears the choice and returns false. Any other id is accepted only if the
        // family already holds it; otherwise the current choice stays and the result is false.
        if (id == -1)
        {
            curChooseType = id;
            return false;
        }

        int i;
        bool result = GetIndexByID(id, out i);
        if (result)
            curChooseType = id;

        return result;
    }

    protected override bool CheckID(int id, ClothInfo obj)
    {
        return obj.ID == id;
    }

    public bool Return(ClothInfo obj)
    {
        return true;
    }

    public ClothInfo Get(int id)
    {
        return StaticDataObjects.Clothes.GetInfo<ClothInfo>(id);
    }

    public bool TryGet(int id, out ClothInfo obj)
    {
        obj = Get(id);
        // Success means only that Get produced an object.
        return obj != null;
    }
}
