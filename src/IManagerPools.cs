/// <summary>
/// Routes keys to registered pools: takes an element from the pool of a key, or the pool itself.
/// </summary>
public interface IManagerPools<TKey, T> : IInstanceGetObjectByKey<TKey, T>, ITryGetObjectByKey<TKey, T>
{
    bool TryGet(TKey key, out IPool<T> pool);

    /// <summary>
    /// Registers a pool for the key; false if the pool is null or the key is taken.
    /// </summary>
    bool Add(TKey key, IPool<T> pool);
}
