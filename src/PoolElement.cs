/// <summary>
/// Прототип первой версии Пула
/// T - тип элемента - должен быть ссылочным, чтобы можно было использовать null
/// </summary>
public class PoolElement<T> : IGetObject<T>, ITryGetObject<T>, IInstanceGetObject<T> where T : class
{
    /// <summary>
    /// Used as a stack: slots 0 to CountElements-1 hold pooled items, but RemoveElement can leave
    /// null gaps below the top.
    /// </summary>
    T[] elements; // Массив элементов пула
    public int CountElements; // Количество элементов в пуле
    private const int defaultCountCreate = 1;
    /// <summary>
    /// Also the growth step: a full pool of 10 grows to 20 slots on the next return.
    /// </summary>
    private const int defaultCapacity = 10;
    private IFactoryElement<T> factory;

    /// <param name="capacity">Емкость пула</param>
    /// <param name="countCreate">Начальное количество элементов в пуле</param>
    public PoolElement(IFactoryElement<T> _factory, int capacity = defaultCapacity, int countCreate = defaultCountCreate)
    {
        factory = _factory;
        // Clamps the inputs: negatives become 0, and capacity 5 with countCreate 8 ends with at
        // most 5 created.
        if (countCreate < 0)
        { countCreate = 0; }
        if (capacity < 0)
        { capacity = 0; }
        if (countCreate > capacity)
        { countCreate = capacity; }

        elements = new T[capacity];
        T elem;
        for (int i = 0; i < countCreate; i++)
        {
            // A failed factory call stores nothing and leaves the count unchanged.
            if(factory.CreateElement(out elem))
            {
                elements[i] = elem;
                CountElements++;
            }
        }
    }

    /// <summary>
    /// Возврат элемента, ранее взятого из пула
    /// </summary>
    /// <param name="elem"></param>
    public void ReturnElement(T elem)
    {
        // Null returns are ignored, so a returned null can never occupy a slot.
        if (elem == null)
        { return; }
        if (CountElements == elements.Length)
        {
            T[] newElements;
            newElements = new T[elements.Length + defaultCapacity];
            for (int i = 0; i < elements.Length; i++)
            { newElements[i] = elements[i]; }
            elements = newElements;
        }
        elements[CountElements++] = elem;
    }

    /// <summary>
    /// Возвращает элемент из пула или созданный фабрикой
    /// </summary>
    /// <returns></returns>
    public T Get()
    {
        // Ignores the success flag; the caller gets whatever TryGet wrote to elem, either a pooled
        // item or the factory's output.
        T elem;
        TryGet(out elem);
        return elem;
    }

    /// <summary>
    /// Если в проиводящей очереди нет ни одного элемента,
    /// вызывается метод создатель элемента очереди.
    /// </summary>
    public bool TryGet(out T elem)
    {
        // Pops from the top, lowering the count for every slot visited, so null gaps left by
        // RemoveElement are discarded during the search.
        for (int i = CountElements - 1; i >= 0; i--)
        {
            elem = elements[i];
            CountElements--;
            if (elem == null)
            { continue; }
            elements[i] = null;
            return true;
        }
            // Only when no stored item is found does the factory create a fresh one; its success
            // flag becomes the result.
            return factory.CreateElement(out elem);
    }

    /// <summary>
    /// Удаляет элемент из пула
    /// </summary>
    /// <param name="elem"></param>
    public void RemoveElement(T elem)
    {
        if (elem == null)
        { return; }
        // Searches from the top and clears only the first slot holding the same reference.
        for (int i = CountElements - 1; i >= 0; i--)
        {
            if (elements[i] == elem)
            {
                elements[i] = null;
                if (i == CountElements - 1)
                { CountElements--; }
                return;
            }
        }
    }

}
