/*
 * Keeps, per key, a list of idle elements ready for reuse. TryGet pops the last idle element for
 * the key or, when none is left, asks the factory for a new one. Return only accepts elements for
 * keys that already have a list, and a key gets its list the first time the factory succeeds for
 * it. RemoveCallBack fires whenever an element leaves a list, and GetCallBack fires only when the
 * factory has made a new one, so subclasses can hook both.
 */
using System.Collections.Generic;

public class ObjectsPoolByKey<TKey, TValue> : IPool<TKey, TValue>, IReturnObjectByKey<TKey, TValue> where TValue : class {
    protected const int countDefCapacity = 10;

    FactoryMethod<TKey, TValue> factory;
    protected Dictionary<TKey, List<TValue>> elems;

    public ObjectsPoolByKey(FactoryMethod<TKey, TValue> _factory, int capacity, IEqualityComparer<TKey> compare) {
        factory = _factory;
        // A negative capacity is treated as zero; a null comparer gives the dictionary's default
        // comparison.
        elems = new Dictionary<TKey, List<TValue>>(capacity < 0 ? 0 : capacity, compare);
    }

    public ObjectsPoolByKey(FactoryMethod<TKey, TValue> _factory, int capacity) : this(_factory, capacity, null) { }

    public int Count(TKey key) {
        List<TValue> _elems;
        if (elems.TryGetValue(key, out _elems)) {
            return _elems.Count;
        }
        return 0;
    }

    public virtual bool Return(TKey key, TValue elem) {
        if (elem == null) {
            return false;
        }
        List<TValue> _elems;
        // Unknown keys are refused, and duplicates are not checked.
        if (!elems.TryGetValue(key, out _elems)) {
            return false;
        }
        _elems.Add(elem);
        return true;
    }

    public TValue Get(TKey key) {
        TValue t;
        return TryGet(key, out t) ? t : null;
    }

    public bool TryGet(TKey key, out TValue elem) {
        List<TValue> _elems;
        if (elems.TryGetValue(key, out _elems)) {
            // Taking from the end keeps RemoveAt cheap; null entries are discarded and the scan
            // moves on.
            for (int i = _elems.Count - 1; i >= 0; i--) {
                elem = _elems[i];
                _elems.RemoveAt(i);
                if (elem == null) {
                    continue;
                }
                RemoveCallBack(key, elem);
                return true;
            }
        }
        var b = factory(key, out elem);
        if (b) {
            // A created element is handed out, not stored; only the empty list is registered, so
            // later Returns for this key succeed.
            if (_elems == null) {
                elems.Add(key, new List<TValue>(countDefCapacity));
            }
            GetCallBack(key, elem);
        }
        return b;
    }

    public bool Remove(TKey key, TValue elem) {
        if (elem == null) {
            return false;
        }
        List<TValue> _elems;
        if (!elems.TryGetValue(key, out _elems)) {
            return false;
        }
        for (int i = _elems.Count - 1;i >= 0; i--) {
            if (_elems[i] == elem) {
                _elems.RemoveAt(i);
                RemoveCallBack(key, elem);
                return true;
            }
        }
        return false;
    }

    public bool RemoveWithReference(TKey key, TValue elem) {
        var b = Remove(key, elem);
        if (b) elem = null;
        return b;
    }

    protected virtual void RemoveCallBack(TKey key, TValue elem) { }

    protected virtual void GetCallBack(TKey key, TValue elem) { }

    public virtual void Clear(TKey key) {
        List<TValue> _elems;
        if (elems.TryGetValue(key, out _elems)) {
            _elems.Clear();
        }
    }

    public virtual void Clear() => elems.Clear();

    public void SetFactoryMethod(FactoryMethod<TKey, TValue> _factory) {
        if (_factory != null) {
            factory = _factory;
        }
    }

    public void RemoveCount(TKey key, int count) {
        if (count <= 0) { return; }
        List<TValue> _elems;
        if (!elems.TryGetValue(key, out _elems)) { return; }
        int temp = _elems.Count;
        if (count >= temp) {
            count = temp;
        }
        // From here count means how many stay: with 7 stored and 3 to remove it becomes 4, and
        // indices 6, 5 and 4 are removed.
        count = temp - count;
        TValue t;
        for (int i = temp - 1;i >= count; i--) {
            t =_elems[i];
            _elems.RemoveAt(i);
            RemoveCallBack(key, t);
        }
    }
}
