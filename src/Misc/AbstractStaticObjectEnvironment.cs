/*
 * Each environment snapshots its direct children on Awake and registers itself under innerID in a
 * static table, replacing any earlier holder of that key. OnDestroy removes the entry only while
 * it still points to this instance. The Activation overloads toggle a snapshotted child by index
 * or by reference and return false before Awake or for invalid input.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Misc {
    public abstract class AbstractStaticObjectEnvironment : MonoBehaviour
    {
        static Dictionary<int, AbstractStaticObjectEnvironment> elems = new Dictionary<int, AbstractStaticObjectEnvironment>(5);

        GameObject[] objs;
        bool init;

        protected int innerID;

        protected static AbstractStaticObjectEnvironment Get(int id)
        {
            AbstractStaticObjectEnvironment env;
            if (elems.TryGetValue(id, out env)) return env;
            return null;
        }

        public bool Activation(int id, bool state)
        {
            if (!init || id >= objs.Length || id < 0 || objs[id] == null) return false;
            objs[id].SetActive(state);
            return true;
        }

        /// <summary>
        /// Returns true whenever initialized and given a non-null object, whether or not it was one
        /// of the children.
        /// </summary>
        public bool Activation(GameObject go, bool state)
        {
            if (!init || go == null) return false;

            for (int i = 0; i < objs.Length; i++)
            {
                if (objs[i] == go)
                {
                    go.SetActive(state);
                    break;
                }
            }
            return true;
        }

        void Awake()
        {
            int Count = transform.childCount;
            // Children added after Awake are not part of the snapshot.
            objs = new GameObject[Count];

            for (int i = 0; i < Count; i++)
            {
                objs[i] = transform.GetChild(i).gameObject;
            }

            if (elems.ContainsKey(innerID))
                elems[innerID] = this;
            else
                elems.Add(innerID, this);

            init = true;
        }

        void OnDestroy()
        {
            AbstractStaticObjectEnvironment env;
            if (elems.TryGetValue(innerID, out env) && env == this)
                elems.Remove(innerID);
        }
    }
}
