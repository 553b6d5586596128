/// <summary>
/// Callback with a key and its element and no result (the return event of
/// ObjectsPoolByKeyWithReturnEvent).
/// </summary>
public delegate void EmptyMethod<TKey, TValue>(TKey key, TValue elem);
