/*
 * Spins an assigned transform about a local axis at m_AngularSpeed degrees per second times
 * factor. At 360 with factor 1 and 0.02 s, each call turns 7.2°. Does nothing when no transform is
 * assigned.
 */
using UnityEngine;

namespace Air
{
    [System.Serializable]
    public class VisualMotor
    {
        [SerializeField]
        private Transform m_ObjectTransform;
        [SerializeField]
        private Vector3 m_Axis = Vector3.forward;    
        [SerializeField]
        private float m_AngularSpeed = 360f;

        private bool IsInited { get { return m_ObjectTransform != null; } }

		public void Rotate(float factor, float deltaTime)
        {
            if (!IsInited)
            {
                return;
            }
            m_ObjectTransform.Rotate(m_Axis, m_AngularSpeed * factor * deltaTime);
        }
    }
}
