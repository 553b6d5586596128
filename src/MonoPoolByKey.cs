/*
 * Narrows the keyed object pool to MonoBehaviour items: a generic form for any key type and a
 * sealed form fixed to Keys. Both only forward the factory, capacity and comparer, and the shorter
 * constructors pass a null comparer.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class MonoPoolByKeys : MonoPoolByKey<Keys>
{
    public MonoPoolByKeys(FactoryMethod<Keys, MonoBehaviour> _factory, int capacity, IEqualityComparer<Keys> compare) : base(_factory, capacity, compare) { }

    public MonoPoolByKeys(FactoryMethod<Keys, MonoBehaviour> _factory, int capacity) : this(_factory, capacity, null) { }
}

public class MonoPoolByKey<TKey> : ObjectsPoolByKey<TKey, MonoBehaviour>
{
    public MonoPoolByKey(FactoryMethod<TKey, MonoBehaviour> _factory, int capacity, IEqualityComparer<TKey> compare) : base(_factory, capacity, compare) { }
    public MonoPoolByKey(FactoryMethod<TKey, MonoBehaviour> _factory, int capacity) : this(_factory, capacity, null) { }
}
