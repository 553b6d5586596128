/// <summary>
/// Factory by key: creates a new element for a key (TryCreate fits FactoryMethod&lt;TKey,TValue&gt;).
/// </summary>
public interface IFactoryByKey<TKey, TValue>
{
    bool TryCreate(TKey key, out TValue elem);

    /// <summary>
    /// Creates an element for the key, or returns null/default when it cannot.
    /// </summary>
    TValue Create(TKey key);

    /// <summary>
    /// Keys this factory can create elements for.
    /// </summary>
    TKey[] GetKeys();
}
