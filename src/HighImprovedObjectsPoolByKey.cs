/*
 * Key-based pool whose elements know their own key and return themselves. Each element the factory
 * creates is given this pool's Return through SetPool, so it can hand itself back by its own Key.
 */
using System;
using System.Collections.Generic;

public sealed class HighImprovedObjectsPoolByKey<TKey, TValue> : ImprovedObjectsPoolByKey<TKey, TValue> where TValue : class, IPoolableByKey<TKey, TValue> {
    Predicate<TValue> forSetPool;

    public HighImprovedObjectsPoolByKey(IFactoryByKey<TKey, TValue> _factory, int capacity, IEqualityComparer<TKey> compare) : this(_factory.TryCreate, capacity, compare) { }

    public HighImprovedObjectsPoolByKey(FactoryMethod<TKey, TValue> _factory, int capacity, IEqualityComparer<TKey> compare) : base(_factory, capacity, compare) {
        // Bound once here so every element shares one delegate instance.
        forSetPool = Return;
    }

    public bool Return(TValue elem) {
        if (elem == null) {
            return false;
        }
        return Return(elem.Key, elem);
    }

    protected override void GetCallBack(TKey key, TValue elem) {
        if (elem != null) {
            elem.SetPool(forSetPool);
        }
    }
}
