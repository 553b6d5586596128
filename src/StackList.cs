using System.Collections.Generic;

/// <summary>
/// Стек на списке: в отличие от Stack&lt;T&gt; умеет удалять элемент из середины.
/// </summary>
/// <typeparam name="T">Тип элементов</typeparam>
public class StackList<T>
{
    private readonly List<T> m_List;

    /// <summary>
    /// Повторный Push того же элемента переносит его наверх, а не дублирует.
    /// </summary>
    private readonly bool m_Unique;

    /// <summary>
    /// Peek/Pop пустого стека возвращают default вместо исключения.
    /// </summary>
    private readonly bool m_DefaultIfEmpty;

    public StackList(int capacity, bool unique, bool defaultIfEmpty)
    {
        m_List = new List<T>(capacity);
        m_Unique = unique;
        m_DefaultIfEmpty = defaultIfEmpty;
    }

    public int Count { get { return m_List.Count; } }

    public void Push(T elem)
    {
        if (m_Unique)
            m_List.Remove(elem);
        m_List.Add(elem);
    }

    public T Peek()
    {
        if (m_List.Count == 0)
        {
            if (m_DefaultIfEmpty)
                return default(T);
            throw new System.InvalidOperationException("StackList is empty");
        }
        return m_List[m_List.Count - 1];
    }

    public T Pop()
    {
        T elem = Peek();
        if (m_List.Count > 0)
            m_List.RemoveAt(m_List.Count - 1);
        return elem;
    }

    public bool Remove(T elem)
    {
        return m_List.Remove(elem);
    }

    public bool Contains(T elem)
    {
        return m_List.Contains(elem);
    }

    public void Clear()
    {
        m_List.Clear();
    }
}
