/*
 * Keeps two registries of collision logic objects, one keyed by a key value and one by object
 * reference, each holding at most one entry per key or object.
 */
using System.Collections.Generic;
using UnityEngine;
public class VehicleCollisionManager : MonoBehaviour
{
    private struct Node
    {
        public Keys Key;
        public object Obj;
    }
    private struct Node2
    {
        public object UniqueObject;
        public object Obj;
    }
    private List<Node> m_UniqueKeys = new List<Node>();
    private List<Node2> m_UniqueObjs = new List<Node2>();

    public void RegisterUniqueKey(Keys key, object collisionLogic)
    {
        // An existing entry for the same key wins; later registrations are dropped without
        // replacing its logic.
        for (int i = m_UniqueKeys.Count - 1; i >= 0; i--)
        {
            if (m_UniqueKeys[i].Key == key)
                return;
        }
        m_UniqueKeys.Add(new Node { Key = key, Obj = collisionLogic });
    }
    public void RegisterUniqueObject(object uniqueObj, object collisionLogic)
    {
        for (int i = m_UniqueObjs.Count - 1; i >= 0; i--)
        {
            // == on object operands compares references, so two equal but distinct objects count
            // as different.
            if (m_UniqueObjs[i].UniqueObject == uniqueObj)
                return;
        }
        m_UniqueObjs.Add(new Node2 { UniqueObject = uniqueObj, Obj = collisionLogic });
    }
}
