/*
 * Base for a slot with a fixed id and one held object. Subclasses define add, remove, check, equip
 * and unequip, each returning whether it succeeded.
 */
using System;

public abstract class Slot<T>
{
    public readonly int ID;
    public T Object;

    public abstract bool Equip();
    public abstract bool Unequip();
    public abstract bool Check();
    public abstract bool Remove(out T obj);
    public abstract bool Add(T obj);

    public Slot(int id)
    {
        ID = id;
    }
}
