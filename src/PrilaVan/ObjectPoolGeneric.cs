/*
 * Spawns and recycles scene instances of prefabs that carry a component T. Spawn reuses a
 * deactivated item when one is left and otherwise instantiates a random prefab. Despawn moves an
 * active item to the deactivated list and hides its GameObject. The prefab list must be set by the
 * constructor or Init before Spawn; the other methods edit the two lists directly without changing
 * activity.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PrilaVan {
    public class ObjectPoolGeneric<T> : MonoBehaviour where T : MonoBehaviour {
        List<GameObject> m_Prefabs;
        List<T> m_Active;
        List<T> m_Deactive;

        public
        ObjectPoolGeneric(List<GameObject> prefabs = null, int cap = 5) {
            m_Active = new List<T>(cap);
            m_Deactive = new List<T>(cap);
            m_Prefabs = prefabs;
        }

        public void
        Init(List<GameObject> prefabs) {
            m_Prefabs = prefabs;
            CheckPrefabs();
        }

        private bool
        CheckPrefabs() {
            // Returns true when there are no prefabs, so true means Spawn must stop; the error is
            // logged on every such call.
            if(m_Prefabs == null || m_Prefabs.Count == 0) {
                Debug.LogError("Инициализируйте префабы в " + GetType());
                return true;
            }
            return false;
        }

        public T
        Spawn(bool random) {
            if(CheckPrefabs()) return null;

            T item;
            int count = m_Deactive.Count;
            // Entries destroyed while inactive compare equal to null in Unity and are dropped, and
            // the loop ends after count tries. With random false, the oldest deactivated item is
            // taken first.
            while(count > 0) {
                int index = random == false ? 0 : MasterScript.rand.Next(0, count);
                item = m_Deactive[index];
                m_Deactive.RemoveAt(index);
                count--;
                if(item == null) { continue; }
                // Spawn never calls SetActive, so a reused item keeps the inactive state that
                // Despawn gave it.
                m_Active.Add(item);
                return item;
            }

            var go = Instantiate(m_Prefabs[MasterScript.rand.Next(0, m_Prefabs.Count)]);
            // Every prefab needs a T component, since the prefab is picked at random and the
            // GetComponent result is returned as is.
            item = go.GetComponent<T>();
            m_Active.Add(item);
            return item;
        }

        public int
        ActiveCount { get { return m_Active.Count; } }

        public int
        DeactiveCount { get { return m_Deactive.Count; } }

        public T
        Index(int index) {
            if(index < 0 || index >= m_Active.Count) return null;
            return m_Active[index];
        }

        public void
        ClearNulls(bool active = true) {
            var list = active == true ? m_Active : m_Deactive;
            for(int i = list.Count - 1; i >= 0; i--) {
                if(list[i] == null) list.RemoveAt(i);
            }
        }

        public bool
        Despawn(T item) {
            // A null or destroyed item is only dropped from the active list and reported as false.
            if(item == null || item.gameObject == null) {
                m_Active.Remove(item);
                return false;
            }

            bool isContain = m_Active.Contains(item);
            if(isContain) {
                m_Active.Remove(item);
                m_Deactive.Add(item);
                item.gameObject.SetActive(false);
            }
            return isContain;
        }

        public void
        DespawnAll() {
            while(m_Active.Count > 0) {
                Despawn(m_Active[0]);
            }
        }

        public void
        ActiveRemoveAt(int index) {
            if(index < 0 || index >= m_Active.Count) return;
            m_Active.RemoveAt(index);
        }

        public void
        ActiveRemove(T item) {
            m_Active.Remove(item);
        }

        public void
        DeactiveRemove(T item) {
            m_Deactive.Remove(item);
        }

        public void
        DeactiveAdd(T item) {
            if(item != null) m_Deactive.Add(item);
        }

        public void
        DeactiveRemoveAt(int index) {
            if(index < 0 || index >= m_Deactive.Count) return;
            m_Deactive.RemoveAt(index);
        }
    }
}
