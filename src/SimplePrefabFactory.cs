/*
 * Creates instances of prefabs loaded from Resources by a path per key. The first successful load
 * is cached in objs, and every later call instantiates a fresh copy. CheckKey returning true
 * refuses the key, and failed loads are not cached, so they are retried.
 */
using System.Collections.Generic;
using UnityEngine;

abstract class SimplePrefabFactory<Key, Value> : IFactoryByKey<Key, Value>, System.Collections.Generic.IEqualityComparer<Key> where Value : Object {
    protected Dictionary<Key, Value> objs;

    protected abstract string GetPath(Key key);
    protected abstract bool CheckKey(Key key);
    public abstract Key[] GetKeys();
    public abstract bool Equals(Key x, Key y);

    public SimplePrefabFactory(int capacity = 10) {
        objs = new Dictionary<Key, Value>(capacity);
    }

    public Value Create(Key key) {
        Value t;
        return TryCreate(key, out t) ? (Value)t : null;
    }

    public bool TryCreate(Key key, out Value value) {
        if (CheckKey(key)) {
            value = null;
            return false;
        }
        if (!objs.TryGetValue(key, out value)) {
            value = Resources.Load(GetPath(key)) as Value;
            if (value != null) {
                objs.Add(key, value);
            }
        }
        value = value == null ? null : Object.Instantiate(value) as Value;
        return value != null;
    }

    /// <summary>
    /// The comparer methods serve callers; objs itself uses the dictionary's default comparison.
    /// </summary>
    public int GetHashCode(Key obj) => obj.GetHashCode();
}
