/*
 * Pool of IPoolable elements that tells each element when it is recycled on return or removed. It
 * can fill itself with countCreate elements at construction; factory calls that fail are skipped,
 * so fewer may be made.
 */
using System;

public class ImprovedObjectsPool<T> : ObjectsPool<T> where T : class, IPoolable {
    /// <summary>
    /// Defaults to twice the processor count, with no elements made upfront.
    /// </summary>
    public ImprovedObjectsPool(FactoryMethod<T> factory) : this(factory, Environment.ProcessorCount * 2, 0) { }

    public ImprovedObjectsPool(FactoryMethod<T> _factory, int capacity, int countCreate) : base(_factory, capacity) {
        T elem;
        for (int i = 0;i < countCreate; i++) {
            if (factory(out elem)) {
                elems.Add(elem);
            }
        }
    }

    protected override void RemoveCallBack(T elem) {
        if (elem != null) {
            elem.RemoveFromPool();
        }
    }

    public override bool Return(T elem) {
        if (elem != null) {
            elem.RecycleInPool();
            return base.Return(elem);
        }
        return true;
    }

    public override void Clear() {
        for (int i = elems.Count - 1;i >= 0; i--) {
            RemoveCallBack(elems[i]);
        }
        base.Clear();
    }
}
