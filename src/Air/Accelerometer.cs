/*
 * Estimates a rigidbody's linear acceleration by differencing its velocity between ManualUpdate
 * calls, and reports world gravity rotated into the body's local frame. Init must come first:
 * GravityForce returns zero until a body is set, but ManualUpdate reads the body without checking.
 */
using UnityEngine;

namespace Air
{
    public class Accelerometer
    {
        private Rigidbody m_Rb;
        private Vector3 lastVelocity = Vector3.zero;
        private Vector3 acceleration = Vector3.zero;

        private bool IsInited { get { return m_Rb != null; } }

		public void Init(Rigidbody rb)
        {
            m_Rb = rb;
        }

        public Vector3 GravityForce
        {
            get
            {
                if (!IsInited)
                {
                    return Vector3.zero;
                }

                return Quaternion.Inverse(m_Rb.rotation) * Physics.gravity;
            }
        }        

        public Vector3 Acceleration
        {
            get
            {
                return acceleration;
            }
        }

        public void ManualUpdate(float deltaTime)
        {
            // A step of 1e-05 or less gives zero acceleration instead of dividing by almost
            // nothing. lastVelocity is still refreshed, so the next step differences from the
            // current velocity.
            if (deltaTime > 1e-05f)
            {
                acceleration = (m_Rb.velocity - lastVelocity) / deltaTime;
            }
            else
            {
                acceleration = TransUtil.V3Zero;
            }
            lastVelocity = m_Rb.velocity;
        }
    }
}
