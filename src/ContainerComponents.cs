/*
 * Keeps a per-object registry of components and interfaces added by hand, searchable by type
 * without Unity's GetComponent. AddComponentEx stores each object once. Lookups scan from the
 * newest entry backwards, so the most recently added match comes first. As a side effect, lookups
 * also record found objects in two cache slots inside the nested list.
 */
using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// Container of components
/// </summary>
public class ContainerComponents : MonoBehaviour
{
    ListComponents m_Components = new ListComponents(20);
    /// <summary>
    /// A buffer shared by the array overload; it is cleared at the start of each call, so its
    /// contents last only until the next call.
    /// </summary>
    ArrayList m_SearchList = new ArrayList(20);

    /////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// Добавить компонент и получить его.
    /// Используется во время инициализации.
    /// </summary>
    /// <param name="obj">Добавляемый объект. Возможны не только Component, но и Интерфейсы.</param>
    /// <returns>По умолчанию входной объект 'obj'</returns>
    public T AddComponentEx<T>(T obj) where T : class
    {
        // A null argument is returned as is, and nothing is registered.
        if (obj == null) return obj;

        var mb = obj as UnityEngine.Object;

        // A Unity object with instance ID 0 is rejected with an error log and a null result;
        // objects that are not UnityEngine.Object skip this check.
        if (mb != null && mb.GetInstanceID() == 0)
        {
            Debug.LogError(typeof(T) + " объект, унаследован от " + typeof(UnityEngine.Object) + " и имеет GetInstanceID = 0");
            return null;
        }

        // IndexOf compares with Equals, so adding the same object again keeps a single entry and
        // still returns that object.
        var ind = m_Components.IndexOf(obj);

        if (ind == -1)
        {
            m_Components.Add(obj);
        }

        return obj;
    }

    public T GetComponentEx<T>() where T : class
    {
        return m_Components.GetComponent<T>();
    }

    /// <summary>
    /// Получить массив компонентов по классу 'Т2'.
    /// </summary>
    /// <returns></returns>
    public T[] GetComponentsEx<T>() where T : class
    {
        // Results come newest first; when nothing matches, the method returns null rather than an
        // empty array.
        m_SearchList.Clear();
        bool res = m_Components.GetComponents<T>(m_SearchList);
        if(res) return m_SearchList.ToArray(typeof(T)) as T[];
        else return null;
    }

    /// <summary>
    /// Получить массив компонентов по классу 'Т2'
    /// </summary>
    public bool GetComponentsEx<T>(System.Collections.Generic.List<T> list) where T : class
    {
        // Appends to the caller's list without clearing it; returns true only if at least one
        // match was added.
        m_SearchList.Clear();
        return m_Components.GetComponents<T>(list);
    }

    class ListComponents : ArrayList
    {
        public ListComponents(int cap)
            : base(cap)
        { }


        public bool RemoveComponent<T2>() where T2 : class
        {
            // Removes only the newest matching entry.
            for (int i = base.Count - 1; i >= 0; i--)
            {
                var ret = base[i];
                var comp = ret as T2;
                if (comp != null)
                {
                    RemoveAt(i);
                    return true;
                }
            }
            return false;
        }


        public bool RemoveComponents<T2>() where T2 : class
        {
            int cnt = 0;
            // Walking backwards keeps RemoveAt from shifting entries not yet visited, so every
            // match is removed.
            for (int i = base.Count - 1; i >= 0; i--)
            {
                var ret = base[i];
                var comp = ret as T2;
                if (comp != null)
                {
                    RemoveAt(i);
                    cnt++;
                }
            }
            return cnt != 0;
        }


        object m_CacheObj1;

        object m_CacheObj2;

        int m_CacheInd = 0;

        public T2 GetComponent<T2>() where T2 : class
        {
            for (int i = base.Count - 1; i >= 0; i--)
            {
                var obj = base[i];
                var comp = obj as T2;
                if (comp != null)
                {
                    // Slot 1 is filled first, then slot 2; once both hold objects, later calls
                    // leave them unchanged.
                    if (m_CacheObj1 == null)
                    {
                        m_CacheObj1 = obj;
                    }
                    else if (m_CacheObj2 == null)
                    {
                        m_CacheObj2 = obj;
                    }
                    return comp;
                }
            }
            return null;
        }

        public bool GetComponents<T2>(IList list) where T2 : class
        {
            int cnt = 0;
            for (int i = base.Count - 1; i >= 0; i--)
            {
                var obj = base[i];
                var comp = obj as T2;
                if (comp != null)
                {
                    list.Add(comp);
                    cnt++;
                }
            }

            // Example: entries [A:T, B, C:T] are visited C, then A, so the list gains [C, A],
            // m_CacheObj2 becomes A and m_CacheObj1 becomes C. When cnt exceeds 1, pos - 2 always
            // falls within the newly added items.
            if (cnt > 1)
            {
                var pos = list.Count;
                m_CacheObj2 = list[pos - 1];
                m_CacheObj1 = list[pos - 2];
            }
            else if (cnt > 0)
            {
                m_CacheObj1 = list[list.Count - 1];
            }

            return cnt != 0;
        }
    }
}
