// Stand-in for the Unity engine (UnityEngine.Collider): own code written from the game's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	/// <summary>
	/// A collider of the stand-in: queries test its axis-aligned world bounds. A trigger collider diffs its
	/// overlaps each fixed step and sends OnTriggerEnter/Stay/Exit; a body sends its colliders' OnCollisionEnter.
	/// </summary>
	public class Collider : Component
	{
		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private bool m_IsTrigger;
		[SerializeField] private PhysicMaterial m_Material;
		[SerializeField] private float m_ContactOffset = 0.01f;

		// Colliders that overlapped this trigger at the last fixed step it ran, and when that was.
		[NonSerialized] private List<Collider> m_Overlaps = new List<Collider>();
		[NonSerialized] private float m_LastStepTime = float.NegativeInfinity;

		// How many colliders have been made: the physics world gathers its colliders again when this changes.
		internal static int s_Made;

		public Collider() { s_Made++; }

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool isTrigger
		{
			get { return m_IsTrigger; }
			set { m_IsTrigger = value; }
		}

		public PhysicMaterial sharedMaterial
		{
			get { return m_Material; }
			set { m_Material = value; }
		}

		public PhysicMaterial material
		{
			get { return m_Material; }
			set { m_Material = value; }
		}

		public float contactOffset
		{
			get { return m_ContactOffset; }
			set { m_ContactOffset = value; }
		}

		/// <summary>The rigidbody on this object or the nearest parent.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				if (m_GameObject == null) return null;
				foreach (var go in m_GameObject.SelfAndAncestors())
					foreach (var c in go.m_Components)
					{
						var rb = c as Rigidbody;
						if (rb != null && !rb.m_Destroyed) return rb;
					}
				return null;
			}
		}

		/// <summary>The axis-aligned box of the collider in world space.</summary>
		public Bounds bounds
		{
			get { return m_GameObject == null ? new Bounds() : ComputeWorldBounds(); }
		}

		/// <summary>The collider's world bounds; each shape overrides it.</summary>
		internal virtual Bounds ComputeWorldBounds()
		{
			return PhysicsWorld.TransformBounds(transform, Vector3.zero, Vector3.one);
		}

		/// <summary>Whether the queries and the trigger checks see this collider now.</summary>
		internal bool IsLive
		{
			get { return !m_Destroyed && m_Enabled && m_GameObject != null && !m_GameObject.m_Destroyed && m_GameObject.activeInHierarchy && !m_GameObject.IsAsset; }
		}

		/// <summary>Casts a ray against this collider only (triggers included, as in Unity).</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			if (!IsLive) return false;
			Vector3 dir = ray.direction;
			if (dir.sqrMagnitude < 1e-12f) return false;
			dir = dir.normalized;
			float distance;
			Vector3 normal;
			if (!PhysicsWorld.RayBox(ray.origin, dir, bounds, maxDistance, out distance, out normal)) return false;
			hitInfo = new RaycastHit(this, ray.origin + dir * distance, normal, distance);
			return true;
		}

		/// <summary>The point of the collider's bounds nearest to the position (the position itself when inside).</summary>
		public Vector3 ClosestPoint(Vector3 position) { return bounds.ClosestPoint(position); }

		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

		// ---- triggers ----

		internal override void EngineFixedUpdate()
		{
			if (!m_IsTrigger || !IsLive)
			{
				if (m_Overlaps.Count > 0) m_Overlaps.Clear();
				return;
			}
			// A step was missed (inactive, disabled, a fresh engine): the old set is stale and leaves silently.
			float now = Time.fixedTime;
			if (Math.Abs(now - Time.fixedDeltaTime - m_LastStepTime) > Time.fixedDeltaTime * 0.5f) m_Overlaps.Clear();
			m_LastStepTime = now;

			var current = new List<Collider>();
			var myBounds = bounds;
			var myBody = attachedRigidbody;
			foreach (var other in PhysicsWorld.LiveColliders())
			{
				if (ReferenceEquals(other, this) || other is WheelCollider) continue;
				// A pair of triggers is handled by one of the two only.
				if (other.m_IsTrigger && other.GetInstanceID() < GetInstanceID()) continue;
				if (!PhysicsWorld.Intersects(myBounds, other.bounds)) continue;
				// Unity reports a trigger contact only when one side has a rigidbody, and never within one body.
				var otherBody = other.attachedRigidbody;
				if (myBody == null && otherBody == null) continue;
				if (myBody != null && ReferenceEquals(myBody, otherBody)) continue;
				if (PhysicsWorld.IsIgnored(this, other)) continue;
				current.Add(other);
			}

			var previous = m_Overlaps;
			m_Overlaps = current;
			foreach (var other in previous)
			{
				if (current.Contains(other) || !other.IsLive) continue;
				SendPair(this, other, "OnTriggerExit");
				if (!IsLive) return;
			}
			foreach (var other in current)
			{
				if (!other.IsLive || !IsLive) continue;
				SendPair(this, other, previous.Contains(other) ? "OnTriggerStay" : "OnTriggerEnter");
			}
		}

		private static void SendPair(Collider a, Collider b, string message)
		{
			Send(a, message, b);
			if (a.IsLive && b.IsLive) Send(b, message, a);
		}

		/// <summary>Sends the message to the scripts of the collider's object, and of its rigidbody's object when that is another.</summary>
		internal static void Send(Collider receiver, string message, object argument)
		{
			var targets = new List<GameObject> { receiver.m_GameObject };
			var body = receiver.attachedRigidbody;
			if (body != null && body.m_GameObject != receiver.m_GameObject) targets.Add(body.m_GameObject);
			foreach (var go in targets)
				foreach (var c in go.m_Components.ToArray())
					if (c is MonoBehaviour && !c.m_Destroyed) Engine.CallMessage(c, message, argument);
		}
	}
}
