/*
 * Simple pool of scene copies of prefabs. Spawn takes an idle copy of the prefab (or instantiates
 * a new one), places it under the parent at the given position and rotation and activates it.
 * Recycle deactivates a spawned copy and keeps it for the next Spawn of the same prefab; objects
 * that were not spawned here are destroyed instead.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPoolExtensions {
    // prefab -> idle copies
    static readonly Dictionary<GameObject, List<GameObject>> m_Pooled = new Dictionary<GameObject, List<GameObject>>();
    // spawned copy -> its prefab
    static readonly Dictionary<GameObject, GameObject> m_Spawned = new Dictionary<GameObject, GameObject>();

    public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent) {
        if (prefab == null) {
            return null;
        }
        GameObject obj = null;
        List<GameObject> list;
        if (m_Pooled.TryGetValue(prefab, out list)) {
            // Copies destroyed while idle are skipped.
            while (obj == null && list.Count > 0) {
                obj = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
            }
        }
        Transform tf;
        if (obj != null) {
            tf = obj.transform;
            tf.SetParent(parent, false);
            tf.localPosition = position;
            tf.localRotation = rotation;
            obj.SetActive(true);
        } else {
            obj = Object.Instantiate(prefab, parent, false);
            tf = obj.transform;
            tf.localPosition = position;
            tf.localRotation = rotation;
            if (!obj.activeSelf) {
                obj.SetActive(true);
            }
        }
        m_Spawned[obj] = prefab;
        return obj;
    }

    public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation) {
        return Spawn(prefab, position, rotation, null);
    }

    public static GameObject Spawn(GameObject prefab, Transform parent) {
        return Spawn(prefab, Vector3.zero, Quaternion.identity, parent);
    }

    public static T Spawn<T>(T prefab, Vector3 position, Quaternion rotation, Transform parent) where T : Component {
        if (prefab == null) {
            return null;
        }
        var obj = Spawn(prefab.gameObject, position, rotation, parent);
        return obj == null ? null : obj.GetComponent<T>();
    }

    public static void Recycle(this GameObject obj) {
        if (obj == null) {
            return;
        }
        GameObject prefab;
        if (!m_Spawned.TryGetValue(obj, out prefab) || prefab == null) {
            m_Spawned.Remove(obj);
            Object.Destroy(obj);
            return;
        }
        m_Spawned.Remove(obj);
        List<GameObject> list;
        if (!m_Pooled.TryGetValue(prefab, out list)) {
            list = new List<GameObject>();
            m_Pooled.Add(prefab, list);
        }
        obj.SetActive(false);
        list.Add(obj);
    }

    public static void Recycle(this Transform tf) {
        if (tf != null) {
            tf.gameObject.Recycle();
        }
    }

    /// <summary>
    /// Number of idle copies kept for the prefab.
    /// </summary>
    public static int CountPooled(GameObject prefab) {
        List<GameObject> list;
        return prefab != null && m_Pooled.TryGetValue(prefab, out list) ? list.Count : 0;
    }
}
