/*
 * Flight controller for a four-motor craft. The fixed update mixes stick inputs with the craft's
 * current tilt into four motor thrusts plus a yaw torque. The frame update drives propeller
 * visuals and motor sound pitch from the mixed gas. Init wires the motors and accelerometer to the
 * rigidbody once and leaves the component disabled. Enable centres the mass between the motors and
 * starts the sound and pilot model, Disable reverses that, and activation switches between the
 * flying and disabled masses.
 */
using UnityEngine;
using Air;
public class QuadrocopterController : AircraftBase
{
	[Space]
	[SerializeField]
	private Motor m_FrontLeftMotor;
	[SerializeField]
	private Motor m_FrontRightMotor;
	[SerializeField]
	private Motor m_RearLeftMotor;
	[SerializeField]
	private Motor m_RearRightMotor;
	[Space]
	[SerializeField]
	private VisualMotor[] m_VisualMotors;
	[Space]
	[SerializeField]
	private AudioSource m_BathSound;
	[SerializeField]
	private GameObject m_PlayerModel;
	[Space]
	[SerializeField, Range(0.0f, 1.0f)]
	private float m_GasMixFactor = 0.5f;
	[SerializeField, Range(0.0f, 1.0f)]
	private float m_YavMixFactor = 0.5f;
	[Space]
	[SerializeField]
	private float m_YavFactor = 1000f;
	[SerializeField]
	private float m_MaxAlt = 100f;
	[Space]
	[SerializeField]
	private float m_DisabledMass = 1000f;
	[SerializeField]
	private float m_Mass = 100f;
	private Accelerometer m_Accelerometer = new Accelerometer();
	[Space]
	[SerializeField, Range(0.0f, 2.0f)]
	private float m_VisualPropMinSpeedFactor = 0.5f;
	[SerializeField, Range(0.0f, 2.0f)]
	private float m_VisualPropMaxSpeedFactor = 1.5f;
	private bool m_IsInited;
	private float m_MixedGas;
	private float m_MixedYav;
	private float m_SmoothGasFactor;

	protected override void OnAwake()
	{
		if(Rb == null) return;
		Init();
	}
	private void Init()
	{
		if(m_IsInited) return;
		m_FrontLeftMotor.Init(Rb);
		m_FrontRightMotor.Init(Rb);
		m_RearLeftMotor.Init(Rb);
		m_RearRightMotor.Init(Rb);
		m_Accelerometer.Init(Rb);
		m_IsInited = true;
		enabled = false;
	}
	protected override void Enable()
	{
		// Passes the average of the four motor local points, so the centre of mass sits midway
		// between the motors.
		RefreshCom(
			( 
				m_FrontLeftMotor.localPoint +
				m_FrontRightMotor.localPoint +
				m_RearLeftMotor.localPoint +
				m_RearRightMotor.localPoint
			) / 4f);

		m_BathSound.Play();
		ActiveVisualUnit(true);
	}

	protected override void Disable()
	{
		m_BathSound.Stop();
		ActiveVisualUnit(false);
	}
	private void ActiveVisualUnit(bool state)
	{
		if(m_PlayerModel!=null)
			m_PlayerModel.SetActive(state);
	}
	protected override void OnActive()
	{
		Rb.mass = m_Mass;
	}
	protected override void OnDeactive()
	{
		Rb.mass = m_DisabledMass;
	}

	protected override void OnStart()
	{
		AudioController.RegisterSource(m_BathSound);
	}
	protected override void Destroy()
	{
		AudioController.UnRegisterSource(m_BathSound);
	}
	protected override void ManualFixedUpdate(float deltaTime)
	{
		if(!m_IsInited) return;

		Vector2 rp;
		rp.x = Roll;
		rp.y = Pitch;

		// Roll-pitch deflection adds lift: Gas 0 with Roll 0.6 and Pitch 0.8 gives magnitude 1,
		// times 0.5 = 0.5, clamped to [-1, 1].
		m_MixedGas = Mathf.Clamp(Gas + rp.magnitude * m_GasMixFactor, -1.0f, 1.0f);
		m_MixedYav = Mathf.Clamp(Yav + Roll*m_YavMixFactor, -1.0f, 1.0f);

		m_Accelerometer.ManualUpdate(deltaTime);

		Vector3 gravVector = Physics.gravity;
		var gravity = gravVector.normalized;

		Transform tr = transform;
		Vector3 fwd = tr.forward, right = tr.right, down = - tr.up;
		// This is the angle between gravity projected across the forward axis and local down,
		// signed by the side gravity falls on and scaled so 90 degrees reads 1. Level flight gives
		// 0, and a 45-degree roll gives ±0.5.
		var angleChX = Vector3.Angle(Vector3.ProjectOnPlane(gravVector, fwd), down) * (Vector3.Dot(gravity, right) < 0 ? -1 : 1)/90f;
		var angleChY = Vector3.Angle(Vector3.ProjectOnPlane(gravVector, right), down)* (Vector3.Dot(gravity, fwd) < 0 ? -1 : 1)/90f;

		// Intent is the stick value minus the current tilt, so with the stick at 0 the correction
		// opposes the tilt.
		var rollIntent = Roll - angleChX;
		var pitchIntent = Pitch - angleChY;

		// Below the altitude cap, mixed gas maps from [-1, 1] to [0, 1] (0 gives 0.5); at or above
		// m_MaxAlt the base thrust is 0.
		var AltLock = Alt.Altitude < m_MaxAlt ? (m_MixedGas+1.0f)/2f : 0.0f ;

		// Three chained mixes split the base thrust by roll and pitch intents into the four values
		// fed to the motors, each clamped at zero before use.
		ChannelMixer.Mix(AltLock, rollIntent, out var gasFinal1, out var rollFinal1);

		ChannelMixer.Mix(gasFinal1, pitchIntent, out var rollFinal4, out var pitchFinal1);

		ChannelMixer.Mix(rollFinal1, pitchIntent, out var gasFinal4, out var pitchFinal2);

		m_FrontLeftMotor.ManualFixedUpdate(pitchFinal1 > 0f ? pitchFinal1 : 0f);
		m_FrontRightMotor.ManualFixedUpdate(pitchFinal2 > 0f ? pitchFinal2 : 0f);
		m_RearLeftMotor.ManualFixedUpdate(rollFinal4 > 0f ? rollFinal4 : 0f);
		m_RearRightMotor.ManualFixedUpdate(gasFinal4 > 0f ? gasFinal4 : 0f);

		Rb.AddTorque(transform.up * m_MixedYav * m_YavFactor);
	}

	protected override void ManualUpdate(float deltaTime)
	{
		// Maps mixed gas divided by sens[2] into the 0–1 range; propellers use this value
		// directly, while the sound follows a lagging copy of it.
		var settedGas = (m_MixedGas/sens[2]+1.0f)*0.5f;
		m_SmoothGasFactor = Mathf.Lerp(m_SmoothGasFactor, settedGas, deltaTime);

		foreach(VisualMotor vm in m_VisualMotors)
			vm.Rotate(Mathf.Lerp(m_VisualPropMinSpeedFactor, m_VisualPropMaxSpeedFactor, settedGas), deltaTime);

		// Pitch spans 0.5 at zero smoothed gas to 2.0 at full.
		m_BathSound.pitch = 0.5f + 1.5f * m_SmoothGasFactor;
	}
}
