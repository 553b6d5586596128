/*
 * Flies a helicopter rigidbody from the stick channels inherited from AircraftBase. Each physics
 * step blends cyclic into collective and yaw, subtracts the body's current tilt from the roll and
 * pitch commands, applies three torques, and sends a 0..1 throttle to the main motor. The frame
 * update smooths the throttle for the rotor sound pitch and spins the visual rotors. A trigger
 * component pushes nearby rigidbodies away from the rotor. A switcher swaps two collider sets when
 * the aircraft is activated or deactivated.
 */
using UnityEngine;

public class HelicopterController : Air.AircraftBase
{
    [Space]
    [SerializeField]
    private Air.Motor m_MainMotor;

    [Space]
    [SerializeField]
    private Air.VisualMotor[] m_VisualMotors;

    [Space]
    [SerializeField]
    private AudioSource m_HeliSound;

    /// <summary>
    /// Set only by Init, which runs only when Rb exists; until then the physics step does nothing.
    /// </summary>
    private bool m_IsInited;

    [Space]
    [SerializeField, Range(0f, 1f)]
    private float m_GasMixFactor = 0.5f;
    [SerializeField, Range(0f, 1f)]
    private float m_YavMixFactor = 0.5f;
    private float m_MixedGas;
    private float m_MixedYav;

    [Space]
    [SerializeField]
    private float m_MaxAlt = 100f;

    [SerializeField]
    private float m_RollFactor = 1000f;
    [SerializeField]
    private float m_PitchFactor = 1000f;
    [SerializeField]
    private float m_YavFactor = 1000f;

    [SerializeField, Range(0.5f, 2f)]
    private float m_MinPitch = 1f;
    [SerializeField, Range(0.5f, 2f)]
    private float m_MaxPitch = 1f;
    private float m_SmoothGasFactor;

    private Air.Accelerometer m_Accelerometer = new Air.Accelerometer();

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
        if (m_IsInited)
        {
            return;
        }

        m_MainMotor.Init(Rb);
        m_Accelerometer.Init(Rb);

        m_IsInited = true;
        // Init leaves the behaviour disabled, so it stays off until something enables it.
        enabled = false;
    }

    protected override void Enable()
    {
        m_HeliSound.Play();
    }

    protected override void Disable()
    {
        m_HeliSound.Stop();
    }

    protected override void OnStart()
    {
        AudioController.RegisterSource(m_HeliSound, false);
    }

    protected override void Destroy()
    {
        AudioController.UnRegisterSource(m_HeliSound);
    }

    protected override void ManualFixedUpdate(float deltaTime)
    {
        if (!m_IsInited)
        {
            return;
        }

        Vector2 rechn = new Vector2();
        rechn.x = Roll;
        rechn.y = Pitch;
        // Cyclic deflection raises collective. Roll 0.6 with Pitch 0.8 has magnitude 1, so with a
        // mix of 0.5 a Gas of 0 becomes 0.5; the sum is clamped to [-1, 1].
        m_MixedGas = Mathf.Clamp(Gas + rechn.magnitude * m_GasMixFactor, -1f, 1f);
        m_MixedYav = Mathf.Clamp(Yav + Roll * m_YavMixFactor, -1f, 1f);


        m_Accelerometer.ManualUpdate(deltaTime);
        Vector3 gravityCirect = Physics.gravity;
        Vector3 gravityForce = gravityCirect.normalized;
        // Gravity projected onto the plane across forward is compared with the body's down, signed
        // by which side gravity falls on, and divided by 90. A level body gives 0, and a 45° roll
        // gives ±0.5, in the same units as stick input. Pitch uses the same method about right.
        float rollAngle = (Vector3.Angle(Vector3.ProjectOnPlane(gravityCirect, 
            transform.forward), -transform.up) *
            ((Vector3.Dot(gravityForce, transform.right) < 0f) ? -1f : 1f) / 90f);
        float pitchAngle = (Vector3.Angle(Vector3.ProjectOnPlane(gravityCirect, 
            transform.right), -transform.up) *
            ((Vector3.Dot(gravityForce, transform.forward) < 0f) ? -1f : 1f) / 90f);

        // The stick sets a target tilt. With the stick at 0 and a tilt of 0.5, the command is -0.5
        // and turns the body back; with stick and tilt both at 0.5, no torque is applied.
        float roll = Roll - rollAngle;
        float pitch = Pitch - pitchAngle;

        // Maps mixed gas from [-1, 1] to [0, 1]: -1 gives 0, 0 gives 0.5, 1 gives 1. At or above
        // m_MaxAlt the motor gets 0.
        float gasFactor = (Alt.Altitude < m_MaxAlt) ? ((m_MixedGas + 1f) / 2f) : 0f;

        Rb.AddTorque(transform.up * m_MixedYav * m_YavFactor);
        Rb.AddTorque(transform.right * pitch * m_PitchFactor);
        Rb.AddTorque(-transform.forward * roll * m_RollFactor);
        

        m_MainMotor.ManualFixedUpdate(gasFactor);
        
    }
    
    protected override void ManualUpdate(float deltaTime)
    {
        // Divides mixed gas by the gas entry of sens before the 0..1 mapping. Lerp with t =
        // deltaTime closes about that fraction of the gap per frame: 2% at 0.02 s.
        float nonTurboGasFactor = (m_MixedGas / sens[(int)Air.AircraftBase.ChannelNums.Gas] + 1f) / 2f;
        m_SmoothGasFactor = Mathf.Lerp(m_SmoothGasFactor, nonTurboGasFactor, deltaTime);
        foreach (Air.VisualMotor vm in m_VisualMotors)
        {
            // Rotors spin at a fixed rate (factor 1), whatever the throttle.
            vm.Rotate(1f, deltaTime);
        }
        // Interpolates between m_MinPitch and m_MaxPitch; with both at their default of 1 the
        // pitch stays at 1.
        m_HeliSound.pitch =  m_MinPitch + (m_MaxPitch - m_MinPitch) * m_SmoothGasFactor;
    }
}

public class HelicopterPropTrigger : MonoBehaviour
{
    [SerializeField]
    private float m_Power = 10;

    private void OnTriggerEnter(Collider other)
    {
        Debug.LogError("AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA " + other.name);
        var otherRb = other.attachedRigidbody;
        if (otherRb != null)
        {
            // The velocity change is proportional to the offset from this transform, so farther
            // bodies get a larger push. OnTriggerStay repeats it every physics step while the body
            // stays inside.
            otherRb.AddForce((otherRb.position - transform.position) * m_Power, ForceMode.VelocityChange);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        var otherRb = other.attachedRigidbody;
        if (otherRb != null)
        {
            otherRb.AddForce((otherRb.position - transform.position) * m_Power, ForceMode.VelocityChange);
        }
    }
}

namespace Air
{
    public class HelicopterPropColliderSwitcher : MonoBehaviour
    {
        private AircraftBase m_Air;

        [SerializeField]
        private Collider[] m_CollidersForActiveState;
        [SerializeField]
        private Collider[] m_CollidersForInactiveState;

        private void Awake()
        {
            // Subscribes only when an AircraftBase sits on the same GameObject; otherwise neither
            // collider set is ever toggled.
            m_Air = GetComponent<AircraftBase>();
            if (m_Air == null)
            {
                return;
            }

            m_Air.OnActiveEvent += OnActive;
            m_Air.OnDeactiveEvent += OnDeactive;
        }

        /// <summary>
        /// Activation enables the active set and disables the inactive set; OnDeactive does the
        /// reverse. Both arrays must be assigned and contain no null entries.
        /// </summary>
        private void OnActive(AircraftBase obj)
        {
            int length = m_CollidersForActiveState.Length;
            for (int i = 0; i < length; ++i)
            {
                m_CollidersForActiveState[i].enabled = true;
            }

            length = m_CollidersForInactiveState.Length;
            for (int i = 0; i < length; ++i)
            {
                m_CollidersForInactiveState[i].enabled = false;
            }
        }

        private void OnDeactive(AircraftBase obj)
        {
            int length = m_CollidersForActiveState.Length;
            for (int i = 0; i < length; ++i)
            {
                m_CollidersForActiveState[i].enabled = false;
            }

            length = m_CollidersForInactiveState.Length;
            for (int i = 0; i < length; ++i)
            {
                m_CollidersForInactiveState[i].enabled = true;
            }
        }
    }
}
