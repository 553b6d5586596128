/// <summary>
/// A two-level family: it holds T1 families found by subtype, and each of them holds T2 objects
/// found by type. The ByType methods first map a type to its subtype through the switcher and
/// return false or default when no mapping exists; the two-id methods use the given subtype
/// directly. AddObject falls back to AddObjectWithReturn when the subtype family is missing, then
/// adds the type into it. CountObjects sums Count over every entry in Objects. RemoveObjectByType
/// with an out value reads the object through GetObject before removing it.
/// </summary>
public abstract class Families<T1, T2> :
    ImprovedObjectsFamily<T1> 
    where T1 : ImprovedObjectsFamily<T2>
{
    protected ISwitcherIDs switcher;

    public Families(int type, IPoolByIntIDSimpleReturn<T1> ObjectModule, ISwitcherIDs Switcher, int capacity) : base(type, ObjectModule, capacity)
    {
        switcher = Switcher;
    }
    protected bool SubtypeByType(int type, out int subtype)
    {
        return switcher.OneIdToOtherId(type, out subtype);
    }
    #region SubFamilys method interface

    public bool Check(int type, int subtype)
    {
        return TryGetObject(subtype, out var subtyp) && subtyp.Check(type);
    }

    public T2 GetObject(int type, int subtype)
    {
        if (TryGetObject(subtype, out var subtyp))
        {
            return subtyp.GetObject(type);
        }
        return default;
    }

    public bool RemoveObject(int type, int subtype)
    {
        return TryGetObject(subtype, out var subtyp) && subtyp.RemoveObject(type);
    }

    public bool AddObject(int type, int subtype)
    {
        var found = TryGetObject(subtype, out var subtyp);
        if (!found)
            found = AddObjectWithReturn(subtype, out subtyp);

        return found && subtyp.AddObject(type);
    }
    #endregion

    #region Families method interface
    public int CountObjects
    {
        get
        {
            var i = 0;
            for (var j = Count - 1; j >= 0; j--)
                i += Objects[j].Count;
            return i;
        }
    }


    public bool CheckByType(int type)
    {
        return SubtypeByType(type, out var subtype) && Check(type, subtype);
    }

    public bool AddObjectByType(int type)
    {
        return SubtypeByType(type, out var subtype) && AddObject(type, subtype);
    }

    public T2 GetObjectByType(int type)
    {
        if (SubtypeByType(type, out var subtype))
        {
            return GetObject(type, subtype);
        }
        return default;
    }

    public bool RemoveObjectByType(int type)
    {
        return SubtypeByType(type, out var subtype) && RemoveObject(type, subtype);
    }

    public bool RemoveObjectByType(int type, out T2 obj)
    {
        if (SubtypeByType(type, out var subtype) && TryGetObject(subtype, out var subtyp))
        {
            obj = subtyp.GetObject(type);
            return subtyp.RemoveObject(type);
        }
        obj = default;
        return false;
    }

    public bool TryGetObjectByType(int type, out T2 obj)
    {
        if (SubtypeByType(type, out var subtype) && TryGetObject(subtype, out var subtyp) && subtyp.TryGetObject(type,out obj))
            return true;

        obj = default;
        return false;
    }
    #endregion
}
