/*
 * Pulses the object's scale between one and m_MaxScale. m_Timer moves from 0 to 1 and back, with
 * m_Sign setting the direction.
 */
using UnityEngine;

public class ScalingAnimation : MonoBehaviour
{
    [SerializeField] bool m_UnscaleTime;
    [SerializeField] float m_MaxScale = 2F;
    [SerializeField] float m_Speed = 1F;
    float m_Sign = 1F;
    float m_Timer;
    Vector3 m_MaxSize;
    Transform m_Tf;

    void Awake() {
        m_Tf = transform;
    }

    /// <summary>
    /// Resetting here means that on re-enable the pulse restarts from scale one and grows.
    /// </summary>
    void OnDisable() {
        m_Sign = 1F;
        m_Timer = 0F;
        m_Tf.localScale = TransUtil.V3One;
    }

    void Update() {
        // Rebuilds the target size whenever m_MaxScale is changed at runtime.
        if (m_MaxSize.x != m_MaxScale) { m_MaxSize = TransUtil.V3One * m_MaxScale; }
        m_Timer += (m_UnscaleTime ? TimeManager.UnscaledDeltaTime : TimeManager.TimeDeltaTime) * m_Speed * m_Sign;
        if (m_Timer > 1F) { m_Timer = 1F;   m_Sign = -1F; }
        if (m_Timer < 0F) { m_Timer = 0F;   m_Sign = 1F; }
        m_Tf.localScale = Vector3.Lerp(TransUtil.V3One, m_MaxSize, m_Timer);
    }
}
