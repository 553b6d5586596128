/*
 * Abstract keyed lookup whose pairs come from Unity serialization as an array of nodes and are
 * copied into a dictionary by Init, which must run before any Get call. Get returns the stored
 * object, or the type's default when the key is absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public abstract class ObjectByType<TypeKey, TypeObject>
{
    [Serializable]
    private class Node
    {
        public TypeKey Type;

        public TypeObject Obj;
    }

    [SerializeField]
    private Node[] m_Nodes;

    private Dictionary<TypeKey, TypeObject> m_Dict;

    public void Init(IEqualityComparer<TypeKey> m_Comparer)
    {
        m_Dict = new Dictionary<TypeKey, TypeObject>(m_Nodes.Length, m_Comparer);

        TypeKey key;
        for (int i = 0; i < m_Nodes.Length; i++)
        {
            key = m_Nodes[i].Type;
            // For a duplicate key the first node wins and later ones are skipped, so Add never
            // throws here.
            if (!m_Dict.ContainsKey(key)) 
                m_Dict.Add(key, m_Nodes[i].Obj);	
        }
    }

    public TypeObject Get(TypeKey type)
    {
        TypeObject obj;
        if (m_Dict.TryGetValue(type, out obj))
            return obj;

        return default(TypeObject);
    }
}
