using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    public class ProtectCameraFromWallClip : MonoBehaviour
    {
        public class RayHitComparer : System.Collections.IComparer
        {
            public int Compare(object x, object y)
            {
                var a = (RaycastHit)x;
                var bb = a.distance;
                return bb .CompareTo(((RaycastHit)y).distance);
            }
        }

        private Transform m_Cam;                  // the transform of the camera
        private Transform m_Pivot;                            // the point at which the camera pivots around
        public float clipMoveTime = 0.05f;              // time taken to move when avoiding cliping (low value = fast, which it should be)
        public float returnTime = 0.4f;                 // time taken to move back towards desired position, when not clipping (typically should be a higher value than clipMoveTime)
        public float sphereCastRadius = 0.1f;               // the radius of the spherecast used when checking if the camera should move (should match the radius of the camera's sphere collider...ish)
        public float closestDistance = 0.5f;                // the closest distance the camera can be from the target when avoiding cliping
        public string dontClipTag = "Player";               // don't clip against objects with this tag (useful for not clipping against the targeted object)

        private float m_MoveVelocity;                         // the velocity at which the camera moved
        private CastHitsInfo m_HitsInfo = new CastHitsInfo();

        [SerializeField]
        private PhysicsCastData m_CheckAroundTargets;
        [SerializeField]
        private PhysicsCastData m_CheckCollisionIsTargets;
        [SerializeField]
        private PhysicsCastData m_CheckCollisionNotIsTargets;
        private OverlapCollidersInfo m_CollidersInfo = new OverlapCollidersInfo(-1);


        private void OnValidate()
        {
            if (sphereCastRadius < 0)
                sphereCastRadius = 0.1f;
        }
        public bool protecting { get; private set; } // used for debug purposes, shows whether cam is currently being blocked

        private void Awake()
        {
            m_Cam = GetComponentInChildren<Camera>().transform;
            m_Pivot = m_Cam.parent;
        }

        private void Start()
        {
        }
        public void ManualUpdate(float deltaTime)
        {

            if (!enabled)
                return;

            // initially set the target distance
            var localPosition = m_Cam.localPosition;
            var orgDist = Mathf.Abs(localPosition.z);
            var targetDist = orgDist;
            var curDist = orgDist;

            var position = m_Pivot.position;
            var forward = m_Pivot.forward;
            position.x += forward.x * sphereCastRadius;
            position.y += forward.y * sphereCastRadius;
            position.z += forward.z * sphereCastRadius;


            var ray = new Ray(position, -forward);
            m_CheckAroundTargets.Radius = sphereCastRadius;
            m_CheckAroundTargets.SetFromRay(ray);
            m_CollidersInfo.Cast(m_CheckAroundTargets);

            var lenght = m_CollidersInfo.Count;
            var collidersAround = m_CollidersInfo.Colliders;

            bool backoutRayAroundFizzle = false;

            Vector3 pivotForward = m_Pivot.forward;
            for (int i = lenght - 1; i >= 0; --i)
            {
                Collider col = collidersAround[i];
                Rigidbody body = col.attachedRigidbody;
                if (body != null && body.CompareTag(dontClipTag))
                {
                    continue;
                }
                backoutRayAroundFizzle = true;
                break;
            }
            PhysicsCastData cd;
            if (backoutRayAroundFizzle)
            {
                position.x += pivotForward.x * sphereCastRadius;
                position.y += pivotForward.y * sphereCastRadius;
                position.z += pivotForward.z * sphereCastRadius;
                ray.origin = position;
                curDist -= sphereCastRadius;
                cd = m_CheckCollisionIsTargets;
            }
            else
            {
                curDist += sphereCastRadius;
                cd = m_CheckCollisionNotIsTargets; ;
            }
                
            if (curDist < 0)
                curDist = sphereCastRadius;
            cd.Radius = sphereCastRadius;
            cd.Distance = curDist;
            cd.SetFromRay(ray);
            m_HitsInfo.Cast(cd);
            lenght = m_HitsInfo.Count;
            var arrayHits = m_HitsInfo.Hits;

            RaycastHit ht;
            var minDist = float.PositiveInfinity;
            var index = -1;
            Collider grab;
            Rigidbody attach;
            for (int i = lenght - 1; i >= 0; --i)
            {
                ht = arrayHits[i];
                if (ht.distance < minDist)
                {
                    grab = ht.collider;
                    attach = grab.attachedRigidbody;
                    if (attach != null && attach.CompareTag(dontClipTag))
                    {

                            continue;
                    }
                    index = i;
                    minDist = ht.distance;
                
                }
            }
            
            protecting = index != -1;

            if (index != -1)
            {// the camera should be clipping, so the target distance is set to the hit distance
                targetDist = -m_Pivot.InverseTransformPoint(arrayHits[index].point).z;
            }

            curDist = targetDist;

            // clamp the target distance so that the camera can't get too close to the target
            if (curDist < closestDistance)
            {
                curDist = closestDistance;
            }
            else if (curDist > orgDist)
            {
                curDist = orgDist;
            }

            // finally move the camera to the target position/distance
            if (!float.IsNaN(curDist))
            {
                localPosition.z = -curDist;
                m_Cam.localPosition = localPosition;
            }
        }
    }
}
