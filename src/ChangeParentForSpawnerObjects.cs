/*
 * Moves each configured object under its configured parent when ChangeParents is called; an entry
 * with no Object falls back to whatever its Spawner currently holds.
 */
using PrilaVan;
using System;
using UnityEngine;

public class ChangeParentForSpawnerObjects : MonoBehaviour
{
    [Serializable]
    private class PreserveInfo
    {
        public Transform Object;
        public Transform Parent;
        public SpawnerForWaypoint Spawner;
    }

    [SerializeField]
    private PreserveInfo[] m_Elements;


    public void ChangeParents()
    {
        for (int i = 0; i < m_Elements.Length; ++i)
        {
            if (m_Elements[i] != null)
            {
                if (m_Elements[i].Object != null)
                {
                    // A null Parent moves the object to the scene root.
                    m_Elements[i].Object.SetParent(m_Elements[i].Parent);
                }
                else if (m_Elements[i].Spawner != null)
                {
                    GameObject go = m_Elements[i].Spawner.Get();
                    // A SpawnerForWaypoint that has not spawned yet returns null from Get, so that
                    // entry is skipped and not retried; call this after spawning.
                    if (go == null)
                    {
                        continue;
                    }

                    go.transform.SetParent(m_Elements[i].Parent);
                }
            }

        }
    }

    
}
