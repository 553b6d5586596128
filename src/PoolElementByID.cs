/*
 * Keeps a separate list of spare objects for each integer id the factory reports, fills each list
 * at construction, and asks the factory for a new object when a list has none left. Get takes from
 * the end of a list and ReturnElement appends to it, so the most recently returned object is
 * handed out first. RemoveElement drops one specific object. An id the factory did not report has
 * no list: returns to it fail and removals do nothing, but Get still asks the factory.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolElementByID<T2> : IGetElementByID<int, T2> where T2 : class
{
    Dictionary<int, List<T2>> elements;
    public int[] IDs;

    const int defaultCountCreate = 0;
    const int defaultCapacity = 10;

    IFactoryElementByID<int, T2> factory;

    public PoolElementByID(IFactoryElementByID<int, T2> _factory, int[] capacity = null, int[] countCreate = null)
    {
        factory = _factory;
        factory.GetIds(out IDs);
        // The dictionary is sized for the reported ids, or for 1 entry when the factory gives no
        // id array.
        elements = new Dictionary<int, List<T2>>((IDs != null) ? (IDs.Length) : (1));

        // With no ids the dictionary stays empty, so every Get goes straight to the factory.
        if (IDs == null) return;

        // Arrays passed in are indexed by position in IDs and must hold at least IDs.Length
        // entries.
        if(capacity == null)
        {
            capacity = new int[IDs.Length];
            for(int i = 0; i < capacity.Length; i++)
            {
                capacity[i] = defaultCapacity;
            }
        }

        if(countCreate == null)
        {
            countCreate = new int[IDs.Length];
            for(int i = 0; i < countCreate.Length; i++)
            {
                countCreate[i] = defaultCountCreate;
            }
        }

        T2 elem;
        for(int j = 0; j < IDs.Length; j++)
        {
            List<T2> list = new List<T2>(capacity[j]);
            int id = IDs[j];

            // Runs countCreate[j] times and skips failed creations, so asking for 3 with one
            // failure leaves 2 in the list.
            for(int i = countCreate[j]-1; i >= 0; i--)
            {
                if (_factory.CreateElement(id, out elem))
                {
                    list.Add(elem);
                }
                    
            }
            // Add throws if IDs holds the same id twice.
            elements.Add(id, list);
        }
    }

    // Return elem to pool
    public bool ReturnElement(int id, T2 elem)
    {
        if(elem == null) return false;

        List<T2> list;
        if (elements.TryGetValue(id, out list))
        {
            list.Add(elem); // Add elem to the end of list
            return true;
        }
            
        return false;
    }

    public bool Get(int id, out T2 elem)
    {
        List<T2> list;
        if (elements.TryGetValue(id, out list))
        {
            // Entries are removed as they are read, so null entries are thrown away until a
            // non-null one is found.
            for(int i = list.Count-1; i >= 0; i--) // Get last elem of list
            {
                elem = list[i];
                list.RemoveAt(i);
                if (elem == null) continue;

                return true;
            }
        }

        // Reached when the id is unknown or its list is used up; success then depends only on the
        // factory.
        return factory.CreateElement(id, out elem);
    }

    public void RemoveElement(int id, T2 elem)
    {
        if (elem == null) return;

        List<T2> list;
        if (elements.TryGetValue(id, out list))
        {
            // Only the first matching entry is removed, so an object returned twice stays in the
            // list once.
            int index = list.IndexOf(elem);
            if(index != -1)
                list.RemoveAt(index); // Remove specific
        }
    }
}
