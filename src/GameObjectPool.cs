/*
 * Treats prefab GameObjects as both the keys and the source of pooled copies. AddPoolObject
 * registers a prefab once, and Create instantiates a copy only for a registered one.
 * GameObjectEqual compares keys with Unity's equality, where a destroyed object counts as null.
 * TryCreate always reports failure and creates nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectEqual : IEqualityComparer<GameObject> {
    public static readonly GameObjectEqual Equal = new GameObjectEqual();
    public static readonly GameObject NULL = null;

    bool IEqualityComparer<GameObject>.Equals(GameObject x, GameObject y) => x == y;

    int IEqualityComparer<GameObject>.GetHashCode(GameObject obj) => obj.GetHashCode();
}

public class GameObjectPool : ObjectsPoolByKey<GameObject, GameObject>, IFactoryByKey<GameObject, GameObject>, IMonoCycleLife {
    List<GameObject> m_Nodes = new List<GameObject>(100);

    public GameObjectPool() : base(null, 0, null) {
        Debug.LogError("WTF!");
    }

    public void AddPoolObject(GameObject elem) {
        if (elem != null && !Check(elem)) {
            m_Nodes.Add(elem);
        }
    }

    public GameObject[] GetKeys() => m_Nodes.ToArray();

    bool IFactoryByKey<GameObject, GameObject>.TryCreate(GameObject key, out GameObject elem) {
        elem = null;
        return false;
    }

    bool Check(GameObject key) {
        if (key == GameObjectEqual.NULL) {
            return false;
        }
        GameObject item;
        // Walks backwards so prefabs that were destroyed can be pruned with RemoveAt during the
        // same scan.
        for (int i = m_Nodes.Count - 1; i >= 0; i--) {
            item = m_Nodes[i];
            if (item == GameObjectEqual.NULL) {
                m_Nodes.RemoveAt(i);
            } else if (item == key) {
                return true;
            }
        }
        return false;
    }

    GameObject IFactoryByKey<GameObject, GameObject>.Create(GameObject key) => Check(key) ? Object.Instantiate(key) : GameObjectEqual.NULL;

    void IMonoCycleLife.SetDisable() { }

    void IMonoCycleLife.SetDestroy() { }
}
