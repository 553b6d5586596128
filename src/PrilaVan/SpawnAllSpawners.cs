/*
 * Spawns or despawns every active IObjectForWaypoint under this object in one call, also from the
 * inspector context menu; IsSpawned keeps repeated calls from running twice.
 */
using UnityEngine;

namespace PrilaVan
{
    public class SpawnAllSpawners : MonoBehaviour
    {
        bool IsSpawned = false;

        [ContextMenu("Spawn")]
        public void SpawnAll()
        {
            if (!IsSpawned)
            {
                var all = gameObject.GetComponentsInChildren<IObjectForWaypoint>();
                foreach (var a in all)
                {
                    a.Spawn();
                }
                IsSpawned = true;
            }
        }

        [ContextMenu("Despawn")]
        public void DespawnAll()
        {
            if (IsSpawned)
            {
                var all = gameObject.GetComponentsInChildren<IObjectForWaypoint>();
                foreach (var a in all)
                {
                    a.Despawn();
                }
                IsSpawned = false;
            }
        }

        /// <summary>
        /// Skips each spawner's Despawn and destroys its first child at once with DestroyImmediate,
        /// which also works in edit mode; the spawners' own state is left as is.
        /// </summary>
        [ContextMenu("DespawnForceChildren")]
        public void DespawnAllChildren()
        {
            var all = GetComponentsInChildren<IObjectForWaypoint>();
            foreach (var a in all)
            {
                if (a.transform.childCount > 0)
                {
                    DestroyImmediate(a.transform.GetChild(0).gameObject);
                }
            }
            IsSpawned = false;
        }
    }
}
