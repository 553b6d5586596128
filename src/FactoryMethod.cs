/// <summary>
/// Создаёт новый элемент для пула; false, если создать не удалось
/// </summary>
public delegate bool FactoryMethod<T>(out T elem);

/// <summary>
/// Создаёт новый элемент для пула по ключу; false, если создать не удалось
/// </summary>
public delegate bool FactoryMethod<TKey, TValue>(TKey key, out TValue elem);
