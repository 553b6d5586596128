/*
 * At Start, points the waypoint at the vehicle the spawner created in its Awake.
 */
using UnityEngine;

namespace PrilaVan
{
    public class GetTargetFromPrefabSpawner : MonoBehaviour
    {
        [SerializeField]
        private SimpleWaypoint m_Target;

        [SerializeField]
        private PrefabSpawnerForGetin m_Object;

        void Start()
        {
            m_Target.SetTarget(m_Object.GetCar().transform);
        }
    }
}
