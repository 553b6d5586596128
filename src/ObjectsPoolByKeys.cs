/*
 * Narrows the keyed object pool to GameObject items, with a generic form for any key type and a
 * sealed form fixed to Keys. Every constructor just forwards the factory, capacity and comparer,
 * and the two-argument ones pass null.
 */
using UnityEngine;

public sealed class GameObjectPoolByKeys:GameObjectPoolByKey<Keys>
{

    public GameObjectPoolByKeys(FactoryMethod<Keys, GameObject> _factory, int capacity, System.Collections.Generic.IEqualityComparer<Keys> compare) : base(_factory, capacity, compare) { }

    public GameObjectPoolByKeys(FactoryMethod<Keys, GameObject> _factory, int capacity) : this(_factory, capacity, null) { }
}

public class GameObjectPoolByKey<TKey> : ObjectsPoolByKey<TKey, GameObject>
{
    public GameObjectPoolByKey(FactoryMethod<TKey, GameObject> _factory, int capacity, System.Collections.Generic.IEqualityComparer<TKey> compare) : base(_factory, capacity, compare) { }
    public GameObjectPoolByKey(FactoryMethod<TKey, GameObject> _factory, int capacity) : this(_factory, capacity, null) { }
}
