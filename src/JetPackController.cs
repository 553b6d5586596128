/*
 * Drives a jetpack rigidbody with three motors, one per axis, plus a yaw torque. Roll and Pitch
 * feed the side and fore-aft motors directly. The vertical motor gets a baseline command that Gas
 * can override. The frame update tilts a visual transform by the smoothed local acceleration from
 * an Accelerometer.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class JetPackController : Air.AircraftBase
{
    [SerializeField]
    private float m_MinAlt;

    [Space]
    [SerializeField]
    private Air.Motor m_LeftRightMotor;
    [SerializeField]
    private Air.Motor m_ForwardBackwardMotor;
    [SerializeField]
    private Air.Motor m_UpDownMotor;

    [Space]
    [SerializeField]
    private Transform m_VisualTr;

    [SerializeField]
    private GameObject m_PlayerModel;

    private float m_TargetAlt;


    [Space]
    [SerializeField]
    private float m_YavFactor = 1000f;
    [SerializeField]
    private float m_MaxAlt = 100;
    [SerializeField]
    private float m_AltSmooth = 5;

    private bool m_IsInited;

    private Air.Accelerometer m_Accelerometer = new Air.Accelerometer();

    private Vector3 m_SmoothLocAcceler = Vector3.zero;
    [SerializeField]
    private float m_MaxAngle = 45f;
    [SerializeField]
    private float m_AccelerFactor = 0.02f;
    [SerializeField]
    private float m_AccelerSmooth = 10f;
    [SerializeField]
    private float m_AccelerAltitude = 10f;

    

    protected override void OnAwake()
    {
        if (Rb == null)
        {
            return;
        }

        Init();
    }

    private void Init()
    {
        m_LeftRightMotor.Init(Rb);
        m_ForwardBackwardMotor.Init(Rb);
        m_UpDownMotor.Init(Rb);
        m_Accelerometer.Init(Rb);

        m_IsInited = true;
        enabled = false;
    }

    protected override void ManualFixedUpdate(float deltaTime)
    {
        if (!m_IsInited)
        {
            return;
        }

        m_Accelerometer.ManualUpdate(deltaTime);

        // The baseline is Mass divided by TrustKG: 80 and 160 give 0.5. Gas replaces it only when
        // nonzero and larger in magnitude, so -0.8 overrides 0.5 but 0.3 does not.
        float output = m_UpDownMotor.Mass / m_UpDownMotor.TrustKG;
        float debug = Gas;
        // At or above m_MaxAlt, Gas is ignored and only the baseline is sent.
        if (Alt.Altitude >= m_MaxAlt)
        {
            debug = 0f;
        }
        if (debug != 0f && Mathf.Abs(debug) > output)
        {
            output = debug;
        }
        m_LeftRightMotor.ManualFixedUpdate(Roll);
        m_ForwardBackwardMotor.ManualFixedUpdate(Pitch);
        m_UpDownMotor.ManualFixedUpdate(output);
        Rb.AddTorque(transform.up * Yav * m_YavFactor);
    }
    
    protected override void ManualUpdate(float deltaTime)
    {
        float alt = Gas;
        if (alt == 0f)
        {
            m_TargetAlt = Alt.Altitude;
        }
        else
        {
            // Maps Gas from [-1, 1] onto [m_MinAlt, m_MaxAlt]: with 0 and 100, Gas 0.5 gives 75.
            // Exactly 0 tracks the current altitude.
            m_TargetAlt = m_MinAlt + (m_MaxAlt - m_MinAlt) * (alt + 1f) / 2f;
        }

        // Acceleration is rotated into the body frame, scaled, and smoothed with t = deltaTime ×
        // m_AccelerSmooth.
        Vector3 accelration = Quaternion.Inverse(Rb.rotation) * m_Accelerometer.Acceleration;
        m_SmoothLocAcceler = Vector3.Lerp(m_SmoothLocAcceler, accelration * m_AccelerFactor, deltaTime * m_AccelerSmooth);

        m_VisualTr.localRotation = Quaternion.Euler(Sigmoida(m_SmoothLocAcceler.z) * m_MaxAngle, 0f, -Sigmoida(m_SmoothLocAcceler.x) * m_MaxAngle);
    }

    /// <summary>
    /// Squashes any value into (-1, 1): 1 gives 0.5 and 3 gives 0.75, so the visual tilt stays
    /// below m_MaxAngle.
    /// </summary>
    private float Sigmoida(float input)
    {
        return input / (1f + Mathf.Abs(input));
    }
   

    protected override void Enable()
    {
        // Passes the average of the three motors' local points to RefreshCom.
        RefreshCom((m_LeftRightMotor.localPoint + m_ForwardBackwardMotor.localPoint + m_UpDownMotor.localPoint) / 3f);

        Rb.useGravity = true;
        m_TargetAlt = Alt.Altitude;
        ActiveVisualUnit(true);
    }

    protected override void Disable()
    {
        // Gravity stays on in both Enable and Disable; only the player model visibility changes.
        Rb.useGravity = true;
        ActiveVisualUnit(false);
    }

    private void ActiveVisualUnit(bool state)
    {
        if (m_PlayerModel != null)
        {
            m_PlayerModel.SetActive(state);
        }
    }
}
