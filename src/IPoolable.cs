/// <summary>
/// Интерфейс позволяет данному объекту возвращаться в пул,и при надобности оттуда доставать
/// </summary>
public interface IPoolable
{
    /// <summary>
    /// Делает: Скрывает объект до востребования
    /// </summary>
    void RecycleInPool();

    /// <summary>
    /// Делает: Освобождает все ссылки на этот объект
    /// </summary>
    void RemoveFromPool();
}
