/*
 * Groups costumes into families, one per subtype. The class is its own family pool, and it creates
 * a fresh family for each requested id. It is also its own switcher, mapping a costume type to its
 * family's subtype through the cloth static data. Returning a family needs no cleanup.
 */
using UnityEngine;

public sealed class ClothFamilies : Families<ClothFamily, ClothInfo>, 
                                     IPoolByIntIDSimpleReturn<ClothFamily>, ISwitcherIDs
{
    public ClothFamilies(int capacity = 5)
        : base(2, null, null, capacity)
    {
        ObjectModule = this;
        switcher = this;
    }

    protected override bool CheckID(int id, ClothFamily obj)
    {
        return obj.ID == id;
    }

    public bool Return(ClothFamily obj)
    {
        return true;
    }

    public ClothFamily Get(int id)
    {
        return new ClothFamily(id);
    }

    public bool TryGet(int id, out ClothFamily obj)
    {
        obj = Get(id);
        return obj != null;
    }

    public bool OneIdToOtherId(int id, out int otherID)
    {
        // The result reports whether the static data found a subtype for this type.
        return StaticDataObjects.Clothes.SubtypeByType(id, out otherID);
    }
}
