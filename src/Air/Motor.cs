/*
 * Serializable thruster that pushes a Rigidbody along its point's forward axis, applied at the
 * point's world position. Init must supply the Rigidbody; until it and the point are set,
 * ManualFixedUpdate does nothing.
 */
using System;
using UnityEngine;

namespace Air
{
    [Serializable]
    public class Motor
    {
        [SerializeField] private Transform m_Point;
        private Rigidbody m_Rb;
        [SerializeField, Tooltip("Килограммы")] private float m_ThrustKg = 100f;

        public Vector3 localPoint => m_Point.localPosition;

        /// <summary>
        /// Converts kilogram-force to newtons: the default 100 kg gives 981 N.
        /// </summary>
        private float ThrustN => m_ThrustKg * 9.81f;

        private bool IsInited => m_Point != null && m_Rb != null;

        public float TrustKG => m_ThrustKg;
        public float Mass => m_Rb.mass;
        public void Init(Rigidbody rb)
        {
            m_Rb = rb;
        }

        public void ManualFixedUpdate(float factor)
        {
            if(!IsInited) return;
            // With the clamp, 0.5 gives half thrust, values past 1 give full thrust, and negative
            // values push backward.
            factor = Mathf.Clamp(factor, -1, 1);
            m_Rb.AddForceAtPosition(m_Point.forward * (ThrustN * factor), m_Point.position, ForceMode.Force);
        }
        
    }
}
