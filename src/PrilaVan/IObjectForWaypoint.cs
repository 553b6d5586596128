/*
 * Contract for spawnable waypoint objects: Spawn and Despawn on demand, Get for the current
 * instance, OnSpawn to announce each spawn.
 */
using UnityEngine;

namespace PrilaVan
{
    public abstract class IObjectForWaypoint : MonoBehaviour, IInstanceGetObject<GameObject>
    {
        public abstract GameObject Get();
        public abstract void Spawn();
        public abstract void Despawn();
        public abstract event System.Action<GameObject> OnSpawn;

    }

}
