/*
 * Shakes a station for a set time by adding random offsets each frame. ShakeThatAss is raised with
 * the state and force whenever a shake starts or stops. Stop or a finished timer switches the
 * shake off.
 */
using System;
using UnityEngine;

public class ShakeManager : MonoBehaviour
{
    public struct Args
    {
        public bool State;
        public Vector3 Value;
    }

    public const float DEFAULT_SHAKE = 0.2f;

    private readonly Vector3 DEFAULT_SHAKE_FORCE = new Vector3(DEFAULT_SHAKE, DEFAULT_SHAKE, DEFAULT_SHAKE);

    private MasterTimer m_Timer = new MasterTimer(1, 1, 1);

    private bool m_Shake;
    private Vector3 m_ShakeAmount;

    public event Action<Args> ShakeThatAss;

    public IStation TargetPosition { get; set; }

    public void Stop()
    {
        OffShake();
    }

    public void Shake(float time, Vector3 force)
    {
        // A time of zero or less means the shake runs until Stop is called.
        if (time <= 0)
            time = float.MaxValue;
        m_Timer.Set(time, time, 1);
        InnerSetShake(true, force);
    }

    public void Shake(float time)
    {
        Shake(time, DEFAULT_SHAKE_FORCE);
    }

    private void InnerSetShake(bool state, Vector3 force)
    {
        m_Shake = state;
        m_ShakeAmount = force;

        if (ShakeThatAss != null)
            ShakeThatAss(new Args
            {
                State = state,
                Value = force
            });
    }

    public bool GetShake()
    {
        return m_Shake;
    }

    /// <summary>
    /// The stop event carries the last force used, not zero.
    /// </summary>
    private void OffShake()
    {
        InnerSetShake(false, m_ShakeAmount);
    }

    public void ManualUpdate(float deltaTime)
    {
        if (!m_Shake) return;
        // When m_Timer.ImprovedTick returns true the shake is switched off. A deltaTime of zero
        // skips the offset, so a paused frame does not jitter.
        if (m_Timer.ImprovedTick())
            OffShake();
        else if (deltaTime > 0f)
        {
            var offset = UnityEngine.Random.onUnitSphere;
            offset.x *= m_ShakeAmount.x;
            offset.y *= m_ShakeAmount.y;
            offset.z *= m_ShakeAmount.z;
            // Each offset is added to the current local position, not to a stored base position,
            // so successive offsets add up.
            var p = TargetPosition.localPosition + offset;
            TargetPosition.localPosition = p;
        }
    }
}
