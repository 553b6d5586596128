/*
 * Instantiates one prefab as a child of this object and exposes it as the waypoint's object.
 * Spawning happens in Awake when spawnOnStart is set, otherwise on Spawn. isSpawned makes repeated
 * Spawn and Despawn calls do nothing, so OnSpawn fires once per real spawn. The bounds properties
 * read the prefab's ITotalBounds, so they answer before anything is spawned.
 */
using UnityEngine;

namespace PrilaVan
{
    public class SpawnerForWaypoint : IObjectForWaypoint, INonCopybleScript, ITotalBounds
    {
        [SerializeField]
        private bool spawnOnStart = true;
        /// <summary>
        /// When true, the instance starts at this object's pose and keeps that world pose when
        /// reparented; when false, the prefab's own position and rotation become local values under
        /// this object.
        /// </summary>
        [SerializeField]
        private bool setParentPosition = true;
        private bool isSpawned = false;

        protected GameObject go;

        [SerializeField]
        protected GameObject m_Prefab;

        private ITotalBounds m_CacheBounds;

        private void Awake()
        {
            if (spawnOnStart)
            {
                Spawn();
            }
        }

        /// <summary>
        /// Subclasses may override this to create go another way; Spawn relies on it leaving go set
        /// to an object.
        /// </summary>
        protected virtual void InnerSpawn()
        {
            if (isSpawned)
            {
                return;
            }

            if (setParentPosition)
            {
                go = Instantiate(m_Prefab, transform.position, transform.rotation);
            }
            else
            {
                go = Instantiate(m_Prefab);
            }
            

            go.transform.SetParent(transform, setParentPosition);
        }

        public override void Spawn()
        {
            if (isSpawned)
            {
                return;
            }

            InnerSpawn();
            // Forces the instance active even if the prefab is saved inactive.
            go.SetActive(true);
            isSpawned = true;

            if (OnSpawn != null)
            {
                OnSpawn(go);
            }
        }

        public override void Despawn()
        {
            if (!isSpawned)
            {
                return;
            }

            // go may already be destroyed elsewhere, which Unity's null check also catches; the
            // flag is still cleared so Spawn can run again.
            if (go == null)
            {
                isSpawned = false;
                return;
            }

            Destroy(go);
            isSpawned = false;
        }

        public override GameObject Get()
        {
            return go;
        }

        /// <summary>
        /// Looks up ITotalBounds on the prefab once and caches it; every bounds property needs the
        /// prefab to have that component.
        /// </summary>
        private ITotalBounds GetComponentBounds()
        {
            if (m_CacheBounds == null)
            {
                m_CacheBounds = m_Prefab.GetComponent<ITotalBounds>();
            }

            return m_CacheBounds;
        }

        public Vector3 TotalPosition
        {
            get
            {
                return GetComponentBounds().TotalPosition;
            }

        }

        public Quaternion TotalRotation
        {
            get
            {
                return GetComponentBounds().TotalRotation;
            }

        }

        public override event System.Action<GameObject> OnSpawn;

        public Bounds VisualBounds
        {
            get
            {
                return GetComponentBounds().VisualBounds;
            }
        }

        public Bounds PhysicsBounds
        {
            get
            {
                return GetComponentBounds().PhysicsBounds;
            }
        }

        public Bounds MaxBounds
        {
            get
            {
                return GetComponentBounds().MaxBounds;
            }
        }

        public Bounds LocalVisualBounds
        {
            get
            {
                return GetComponentBounds().LocalVisualBounds;
            }
        }

        public Bounds LocalPhysicsBounds
        {
            get
            {
                return GetComponentBounds().LocalPhysicsBounds;
            }
        }

        public Bounds LocalMaxBounds
        {
            get
            {
                return GetComponentBounds().LocalMaxBounds;
            }
        }
    }
}
