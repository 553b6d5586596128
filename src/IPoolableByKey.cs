/// <summary>
/// Poolable element that knows its own key and returns itself through the callback given by
/// SetPool.
/// </summary>
public interface IPoolableByKey<TKey, TValue> : IPoolable, IGetKey<TKey>, IReturnable<TValue>
{
}
