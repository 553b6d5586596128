/*
 * Key-based pool that calls RecycleInPool on every non-null element handed back. It calls
 * RemoveFromPool on every element leaving the pool, whether taken for reuse, removed or cleared.
 */
using System.Collections.Generic;

public class ImprovedObjectsPoolByKey<TKey, TValue> : ObjectsPoolByKey<TKey, TValue> where TValue : class, IPoolable {
    public ImprovedObjectsPoolByKey(IFactoryByKey<TKey, TValue> _factory, int capacity, IEqualityComparer<TKey> compare) : base(_factory.TryCreate, capacity, compare) { }

    public ImprovedObjectsPoolByKey(FactoryMethod<TKey, TValue> _factory, int capacity, IEqualityComparer<TKey> compare) : base(_factory, capacity, compare) { }

    protected override void RemoveCallBack(TKey key, TValue elem) {
        if (elem != null) {
            elem.RemoveFromPool();
        }
    }

    public override bool Return(TKey key, TValue elem) {
        if (elem != null) {
            elem.RecycleInPool();
            return base.Return(key, elem);
        }
        return false;
    }

    /// <summary>
    /// Notifies and empties the key's list but keeps the key, so later returns for that key are
    /// still accepted.
    /// </summary>
    public override void Clear(TKey key) {
        List<TValue> _elems;
        if (elems.TryGetValue(key, out _elems)) {
            for (int i = _elems.Count - 1;i >= 0; i--) {
                RemoveCallBack(key, _elems[i]);
            }
            _elems.Clear();
        }
    }

    /// <summary>
    /// Notifies every stored element, then the base drops all keys, so returns fail until TryGet
    /// registers a key again.
    /// </summary>
    public override void Clear() {
        List<TValue> _elems;
        foreach (var key in elems.Keys) {
            _elems = elems[key];
            for (int i = _elems.Count - 1;i >= 0; i--) {
                RemoveCallBack(key, _elems[i]);
            }
        }
        base.Clear();
    }
}
