/// <summary>
/// Pool: hands out elements (stored or newly created) and takes them back.
/// </summary>
public interface IPool<T> : IGetObject<T>, IReturnObject<T>
{
}

/// <summary>
/// Pool by key: hands out elements for a key and takes them back under that key.
/// </summary>
public interface IPool<TKey, TValue> : ITryGetObjectByKey<TKey, TValue>, IInstanceGetObjectByKey<TKey, TValue>, IReturnObjectByKey<TKey, TValue>
{
}
