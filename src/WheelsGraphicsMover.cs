/*
 * Each LateUpdate copies every wheel collider's world pose to its visual transform, so the wheel
 * meshes follow suspension and spin.
 */
using System;
using UnityEngine;

public class WheelsGraphicsMover : MonoBehaviour
{
    [SerializeField]
    private WheellInfo[] m_Wheels;

    private void LateUpdate()
    {
        Vector3 p;
        Quaternion r;
        for (var i = 0; i < m_Wheels.Length; i++)
        {
            m_Wheels[i].Col.GetWorldPose(out p, out r);
            m_Wheels[i].View.SetPositionAndRotation(p, r);
        }
    }
    
    /// <summary>
    /// Inspector pair of a wheel collider and the transform that shows it.
    /// </summary>
    [Serializable]
    private class WheellInfo
    {
        [SerializeField]
        private WheelCollider m_Collider;
        [SerializeField]
        private Transform m_Visual;

        public WheelCollider Col
        {
            get { return m_Collider; }
        }

        public Transform View
        {
            get { return m_Visual; }
        }
    }
}
