// Stand-in for the Unity engine (UnityEngine.WheelCollider): own code written from the game's callers.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A wheel: its settings and torques drive its body while it is grounded (Drive, run by the body's step). The
	/// ground under it is found with a ray down the suspension; the pose hangs on the ground or at full suspension travel.
	/// </summary>
	public class WheelCollider : Collider
	{
		[SerializeField] private Vector3 m_Center;
		[SerializeField] private float m_Radius = 0.5f;
		[SerializeField] private float m_SuspensionDistance = 0.3f;
		[SerializeField] private float m_Mass = 20f;
		[SerializeField] private float m_WheelDampingRate = 0.25f;
		[SerializeField] private float m_ForceAppPointDistance;
		[SerializeField] private JointSpring m_SuspensionSpring = new JointSpring { spring = 35000f, damper = 4500f, targetPosition = 0.5f };
		[NonSerialized] private float m_MotorTorque;
		[NonSerialized] private float m_BrakeTorque;
		[NonSerialized] private float m_SteerAngle;

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public float radius
		{
			get { return m_Radius; }
			set { m_Radius = value; }
		}

		public float suspensionDistance
		{
			get { return m_SuspensionDistance; }
			set { m_SuspensionDistance = value; }
		}

		public JointSpring suspensionSpring
		{
			get { return m_SuspensionSpring; }
			set { m_SuspensionSpring = value; }
		}

		/// <summary>The share of the body's mass that this wheel carries: the mass split evenly over the body's wheels.</summary>
		public float sprungMass
		{
			get
			{
				var body = attachedRigidbody;
				if (body == null) return 0f;
				int wheels = body.GetComponentsInChildren<WheelCollider>().Length;
				return body.mass / System.Math.Max(1, wheels);
			}
		}

		public float mass
		{
			get { return m_Mass; }
			set { m_Mass = value; }
		}

		public float wheelDampingRate
		{
			get { return m_WheelDampingRate; }
			set { m_WheelDampingRate = value; }
		}

		public float forceAppPointDistance
		{
			get { return m_ForceAppPointDistance; }
			set { m_ForceAppPointDistance = value; }
		}

		public float motorTorque
		{
			get { return m_MotorTorque; }
			set { m_MotorTorque = value; }
		}

		public float brakeTorque
		{
			get { return m_BrakeTorque; }
			set { m_BrakeTorque = value; }
		}

		public float steerAngle
		{
			get { return m_SteerAngle; }
			set { m_SteerAngle = value; }
		}

		public bool isGrounded
		{
			get { WheelHit hit; return GetGroundHit(out hit); }
		}

		/// <summary>Revolutions per minute that the rigidbody's speed along the wheel gives while grounded.</summary>
		public float rpm
		{
			get
			{
				var body = attachedRigidbody;
				if (body == null || m_Radius <= 0f || !isGrounded) return 0f;
				float along = Vector3.Dot(body.velocity, WheelRotation() * Vector3.forward);
				return along / (2f * Mathf.PI * m_Radius) * 60f;
			}
		}

		internal override Bounds ComputeWorldBounds()
		{
			var t = transform;
			var s = t.lossyScale;
			float r = Math.Abs(m_Radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			return new Bounds(t.TransformPoint(m_Center), Vector3.one * (2f * r));
		}

		private Quaternion WheelRotation()
		{
			return transform.rotation * Quaternion.Euler(0f, m_SteerAngle, 0f);
		}

		/// <summary>The contact with the ground within the suspension's reach, if any (the wheel's own body is not ground).</summary>
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = default(WheelHit);
			if (!IsLive) return false;
			var t = transform;
			Vector3 origin = t.TransformPoint(m_Center);
			Vector3 down = -t.up;
			RaycastHit rh;
			if (!PhysicsWorld.Cast(origin, down, Vector3.zero, m_SuspensionDistance + m_Radius, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore, attachedRigidbody, out rh))
				return false;
			var rot = WheelRotation();
			hit.point = rh.point;
			hit.normal = rh.normal;
			hit.collider = rh.collider;
			hit.forwardDir = rot * Vector3.forward;
			hit.sidewaysDir = rot * Vector3.right;
			var body = attachedRigidbody;
			hit.force = body == null ? 0f : body.mass * Physics.gravity.magnitude * 0.25f;
			return true;
		}

		/// <summary>
		/// The grounded wheels of a body drive it along their heading by motor torque / radius, brake it toward a stop
		/// along their heading, grip so that it goes where it points, and the steered ones turn it at the yaw rate that
		/// its speed, their steer angle and the distance to the other axle give. While none drives or brakes, its speed
		/// along its heading decays by their damping rate per second, shared over them, and stops below 0.05 m/s.
		/// </summary>
		internal static void Drive(Rigidbody body, float dt)
		{
			var wheels = body.m_Wheels ?? (body.m_Wheels = body.GetComponentsInChildren<WheelCollider>(true));
			if (wheels.Length == 0) return;
			var t = body.transform;
			Vector3 v = body.velocity, forward = t.forward;
			int grounded = 0;
			bool free = true;
			float yaw = 0f, damping = 0f;
			int steered = 0;
			foreach (var wheel in wheels)
			{
				WheelHit hit;
				if (wheel.m_Radius <= 0f || !ReferenceEquals(wheel.attachedRigidbody, body) || !wheel.GetGroundHit(out hit)) continue;
				grounded++;
				damping += wheel.m_WheelDampingRate;
				free &= wheel.m_MotorTorque == 0f && wheel.m_BrakeTorque == 0f;
				Vector3 heading = hit.forwardDir;
				v += heading * (wheel.m_MotorTorque / wheel.m_Radius / body.mass * dt);
				float along = Vector3.Dot(v, heading);
				float brake = Math.Min(Math.Abs(along), Math.Abs(wheel.m_BrakeTorque) / wheel.m_Radius / body.mass * dt);
				v -= heading * (Math.Sign(along) * brake);
				if (wheel.m_SteerAngle == 0f) continue;
				// the distance to the other axle: the farthest wheel along the body's heading
				float axles = 0f;
				foreach (var other in wheels)
					axles = Math.Max(axles, Math.Abs(Vector3.Dot(other.transform.position - wheel.transform.position, forward)));
				if (axles <= 0f) continue;
				yaw += Mathf.Tan(wheel.m_SteerAngle * Mathf.Deg2Rad) / axles;
				steered++;
			}
			if (grounded == 0) return;
			float roll = Vector3.Dot(v, forward);
			if (free) v -= forward * (Math.Abs(roll) < 0.05f ? roll : roll * Math.Min(1f, damping / grounded * dt));
			Vector3 side = t.right;
			v -= side * Vector3.Dot(v, side);
			body.velocity = v;
			Vector3 up = t.up, w = body.angularVelocity;
			float rate = steered > 0 ? Vector3.Dot(v, forward) * yaw / steered : 0f;
			body.angularVelocity = w - up * Vector3.Dot(w, up) + up * rate;
		}

		/// <summary>Where the wheel's visual sits: on the ground, or hanging at full suspension travel.</summary>
		public void GetWorldPose(out Vector3 pos, out Quaternion quat)
		{
			var t = transform;
			Vector3 origin = t.TransformPoint(m_Center);
			WheelHit hit;
			if (GetGroundHit(out hit))
			{
				float travel = Math.Max(Vector3.Dot(origin - hit.point, t.up) - m_Radius, 0f);
				pos = origin - t.up * Math.Min(travel, m_SuspensionDistance);
			}
			else pos = origin - t.up * m_SuspensionDistance;
			quat = WheelRotation();
		}
	}
}
