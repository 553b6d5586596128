// Stand-in for the Unity engine (UnityEngine.Rigidbody): own code written from the game's callers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A body. In each fixed step a body that is not kinematic gains gravity (when it uses it), is driven by its
	/// grounded wheels, is slowed by its drag and angular drag, moves by its velocity and turns by its angular
	/// velocity (frozen axes kept), and a falling body rests on the collider under it; no bounce or push acts on it.
	/// Forces change the velocity as one fixed step would (by force / mass), MovePosition and MoveRotation
	/// place the transform at once.
	/// </summary>
	public class Rigidbody : Component
	{
		[SerializeField] private float m_Mass = 1f;
		[SerializeField] private float m_Drag;
		[SerializeField] private float m_AngularDrag = 0.05f;
		[SerializeField] private bool m_UseGravity = true;
		[SerializeField] private bool m_IsKinematic;
		[SerializeField] private RigidbodyConstraints m_Constraints;
		[SerializeField] private float m_MaxAngularVelocity = 7f;
		[NonSerialized] private Vector3 m_Velocity;
		[NonSerialized] private Vector3 m_AngularVelocity;
		[NonSerialized] private Vector3 m_CenterOfMass;
		[NonSerialized] private bool m_Sleeping;
		// The wheels under the body, gathered at its first step.
		[NonSerialized] internal WheelCollider[] m_Wheels;
		// The pairs (own collider, other) that overlapped at the last step.
		[NonSerialized] private List<KeyValuePair<Collider, Collider>> m_Touching = new List<KeyValuePair<Collider, Collider>>();

		public Vector3 velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; m_Sleeping = false; }
		}

		public Vector3 angularVelocity
		{
			get { return m_AngularVelocity; }
			set { m_AngularVelocity = ClampAngular(value); m_Sleeping = false; }
		}

		public float mass
		{
			get { return m_Mass; }
			set { m_Mass = Math.Max(value, 1e-7f); }
		}

		public float drag
		{
			get { return m_Drag; }
			set { m_Drag = value; }
		}

		public float angularDrag
		{
			get { return m_AngularDrag; }
			set { m_AngularDrag = value; }
		}

		public bool useGravity
		{
			get { return m_UseGravity; }
			set { m_UseGravity = value; }
		}

		public bool isKinematic
		{
			get { return m_IsKinematic; }
			set { m_IsKinematic = value; }
		}

		public RigidbodyConstraints constraints
		{
			get { return m_Constraints; }
			set { m_Constraints = value; }
		}

		public bool freezeRotation
		{
			get { return (m_Constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set
			{
				if (value) m_Constraints |= RigidbodyConstraints.FreezeRotation;
				else m_Constraints &= ~RigidbodyConstraints.FreezeRotation;
			}
		}

		public float maxAngularVelocity
		{
			get { return m_MaxAngularVelocity; }
			set { m_MaxAngularVelocity = value; }
		}

		/// <summary>The centre of mass in the body's local space.</summary>
		public Vector3 centerOfMass
		{
			get { return m_CenterOfMass; }
			set { m_CenterOfMass = value; }
		}

		public Vector3 worldCenterOfMass
		{
			get { return transform.TransformPoint(m_CenterOfMass); }
		}

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		public void MovePosition(Vector3 position) { transform.position = position; }

		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

		public void Sleep() { m_Sleeping = true; m_Velocity = Vector3.zero; m_AngularVelocity = Vector3.zero; }

		public void WakeUp() { m_Sleeping = false; }

		public bool IsSleeping() { return m_Sleeping; }

		// ---- forces: the velocity change of one fixed step ----

		private Vector3 VelocityChange(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: return force * (Time.fixedDeltaTime / m_Mass);
				case ForceMode.Acceleration: return force * Time.fixedDeltaTime;
				case ForceMode.Impulse: return force / m_Mass;
				default: return force;
			}
		}

		private Vector3 Freeze(Vector3 v, RigidbodyConstraints x, RigidbodyConstraints y, RigidbodyConstraints z)
		{
			if ((m_Constraints & x) != 0) v.x = 0f;
			if ((m_Constraints & y) != 0) v.y = 0f;
			if ((m_Constraints & z) != 0) v.z = 0f;
			return v;
		}

		private Vector3 ClampAngular(Vector3 w)
		{
			float m = w.magnitude;
			return m > m_MaxAngularVelocity && m > 0f ? w * (m_MaxAngularVelocity / m) : w;
		}

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (m_IsKinematic) return;
			m_Sleeping = false;
			m_Velocity += Freeze(VelocityChange(force, mode), RigidbodyConstraints.FreezePositionX, RigidbodyConstraints.FreezePositionY, RigidbodyConstraints.FreezePositionZ);
		}
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
		public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }

		public void AddRelativeForce(Vector3 force) { AddRelativeForce(force, ForceMode.Force); }
		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }

		/// <summary>Torque changes the angular velocity with the mass as the inertia about every axis.</summary>
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (m_IsKinematic) return;
			m_Sleeping = false;
			m_AngularVelocity = ClampAngular(m_AngularVelocity + Freeze(VelocityChange(torque, mode), RigidbodyConstraints.FreezeRotationX, RigidbodyConstraints.FreezeRotationY, RigidbodyConstraints.FreezeRotationZ));
		}
		public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z), ForceMode.Force); }
		public void AddTorque(float x, float y, float z, ForceMode mode) { AddTorque(new Vector3(x, y, z), mode); }

		public void AddRelativeTorque(Vector3 torque) { AddRelativeTorque(torque, ForceMode.Force); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode) { AddTorque(transform.TransformDirection(torque), mode); }

		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}

		/// <summary>A push away from the explosion, fading to nothing at its radius (a radius of 0 does not fade).</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			Vector3 center = worldCenterOfMass;
			Vector3 from = explosionPosition;
			from.y -= upwardsModifier;
			Vector3 d = center - from;
			float distance = (center - explosionPosition).magnitude;
			if (explosionRadius > 0f && distance > explosionRadius) return;
			float scale = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			Vector3 dir = d.sqrMagnitude > 1e-12f ? d.normalized : Vector3.up;
			AddForce(dir * (explosionForce * scale), mode);
		}

		/// <summary>The velocity of a world point carried by the body.</summary>
		public Vector3 GetPointVelocity(Vector3 worldPoint)
		{
			return m_Velocity + Vector3.Cross(m_AngularVelocity, worldPoint - worldCenterOfMass);
		}

		/// <summary>
		/// The engine's step: gravity, the grounded wheels and drag change the velocities, the body moves by them and
		/// rests on the collider under it; then the solid colliders it has started to overlap get OnCollisionEnter.
		/// </summary>
		internal override void EngineFixedUpdate()
		{
			var own = PhysicsWorld.SolidsOf(this);
			if (!m_IsKinematic && !m_Sleeping)
			{
				float dt = Time.fixedDeltaTime;
				float heightBefore = transform.position.y;
				float centerBefore = own.Count > 0 ? own[0].bounds.center.y : heightBefore;
				if (m_UseGravity) m_Velocity += Freeze(Physics.gravity * dt, RigidbodyConstraints.FreezePositionX, RigidbodyConstraints.FreezePositionY, RigidbodyConstraints.FreezePositionZ);
				WheelCollider.Drive(this, dt);
				m_Velocity *= Mathf.Clamp01(1f - m_Drag * dt);
				m_AngularVelocity *= Mathf.Clamp01(1f - m_AngularDrag * dt);
				Vector3 v = Freeze(m_Velocity, RigidbodyConstraints.FreezePositionX, RigidbodyConstraints.FreezePositionY, RigidbodyConstraints.FreezePositionZ);
				if (v.sqrMagnitude > 0f) transform.position += v * dt;
				Vector3 w = Freeze(m_AngularVelocity, RigidbodyConstraints.FreezeRotationX, RigidbodyConstraints.FreezeRotationY, RigidbodyConstraints.FreezeRotationZ);
				float angle = w.magnitude * dt * Mathf.Rad2Deg;
				if (angle > 0f) transform.rotation = Quaternion.AngleAxis(angle, w.normalized) * transform.rotation;
				if (m_UseGravity) PhysicsWorld.Rest(this, own, centerBefore, heightBefore);
			}
			var now = PhysicsWorld.Contacts(this, own);
			var before = m_Touching;
			m_Touching = now;
			foreach (var pair in now)
				if (!before.Contains(pair) && pair.Key.IsLive && pair.Value.IsLive) PhysicsWorld.SendCollisionEnter(pair.Key, pair.Value);
		}
	}
}
