// Stand-in for the Unity engine (UnityEngine.AI.NavMeshAgent): own code written from the game's callers.
using System;

namespace UnityEngine.AI
{
	/// <summary>
	/// An agent that walks straight toward its destination at its speed, stopping within the stopping distance.
	/// The whole world is navigation mesh, so an enabled agent on an active object is always on it.
	/// </summary>
	public class NavMeshAgent : Behaviour
	{
		[SerializeField] private float m_Speed = 3.5f;
		[SerializeField] private float m_Acceleration = 8f;
		[SerializeField] private float m_AngularSpeed = 120f;
		[SerializeField] private float m_StoppingDistance;
		[SerializeField] private float m_Radius = 0.5f;
		[SerializeField] private bool m_UpdatePosition = true;
		[SerializeField] private bool m_UpdateRotation = true;
		[NonSerialized] private bool m_IsStopped;
		[NonSerialized] private bool m_HasPath;
		[NonSerialized] private Vector3 m_Destination;
		[NonSerialized] private Vector3 m_NextPosition;
		[NonSerialized] private Vector3 m_Velocity;
		[NonSerialized] private Vector3 m_DesiredVelocity;

		public float speed
		{
			get { return m_Speed; }
			set { m_Speed = value; }
		}

		public float acceleration
		{
			get { return m_Acceleration; }
			set { m_Acceleration = value; }
		}

		public float angularSpeed
		{
			get { return m_AngularSpeed; }
			set { m_AngularSpeed = value; }
		}

		public float stoppingDistance
		{
			get { return m_StoppingDistance; }
			set { m_StoppingDistance = value; }
		}

		public float radius
		{
			get { return m_Radius; }
			set { m_Radius = value; }
		}

		/// <summary>Whether the agent moves its transform; when false only nextPosition advances.</summary>
		public bool updatePosition
		{
			get { return m_UpdatePosition; }
			set
			{
				if (value && !m_UpdatePosition && m_GameObject != null) transform.position = m_NextPosition;
				m_UpdatePosition = value;
			}
		}

		/// <summary>Whether the agent turns its transform to face the way it moves.</summary>
		public bool updateRotation
		{
			get { return m_UpdateRotation; }
			set { m_UpdateRotation = value; }
		}

		public bool isOnNavMesh { get { return isActiveAndEnabled; } }

		public bool isStopped
		{
			get { return m_IsStopped; }
			set
			{
				if (!RequireOnNavMesh("\"isStopped\"")) return;
				m_IsStopped = value;
				if (value) { m_Velocity = Vector3.zero; m_DesiredVelocity = Vector3.zero; }
			}
		}

		public bool hasPath { get { return m_HasPath; } }

		/// <summary>Paths are straight lines, found at once.</summary>
		public bool pathPending { get { return false; } }

		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }

		public Vector3 destination
		{
			get { return m_HasPath ? m_Destination : Position; }
			set { SetDestination(value); }
		}

		public Vector3 pathEndPosition { get { return m_HasPath ? m_Destination : Position; } }

		public float remainingDistance { get { return m_HasPath ? (m_Destination - Position).magnitude : 0f; } }

		public Vector3 velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		public Vector3 desiredVelocity { get { return m_DesiredVelocity; } }

		/// <summary>The agent's own position: the transform's when it moves the transform.</summary>
		public Vector3 nextPosition
		{
			get { return Position; }
			set
			{
				m_NextPosition = value;
				if (m_UpdatePosition && m_GameObject != null) transform.position = value;
			}
		}

		private Vector3 Position
		{
			get { return m_UpdatePosition && m_GameObject != null ? transform.position : m_NextPosition; }
		}

		private bool RequireOnNavMesh(string what)
		{
			if (isOnNavMesh) return true;
			Debug.LogError(what + " can only be called on an active agent that has been placed on a NavMesh.");
			return false;
		}

		public bool SetDestination(Vector3 target)
		{
			if (!RequireOnNavMesh("\"SetDestination\"")) return false;
			m_Destination = target;
			m_HasPath = true;
			return true;
		}

		public void ResetPath()
		{
			if (!RequireOnNavMesh("\"ResetPath\"")) return;
			ClearPath();
		}

		/// <summary>Places the agent at once and drops its path.</summary>
		public bool Warp(Vector3 newPosition)
		{
			m_NextPosition = newPosition;
			if (m_GameObject != null) transform.position = newPosition;
			ClearPath();
			return true;
		}

		private void ClearPath()
		{
			m_HasPath = false;
			m_Velocity = Vector3.zero;
			m_DesiredVelocity = Vector3.zero;
		}

		// The engine sends OnEnable/OnDisable to built-in components too: an agent placed anew starts where its transform is.
		private void OnEnable()
		{
			m_NextPosition = transform.position;
			ClearPath();
		}

		private void OnDisable()
		{
			ClearPath();
			m_IsStopped = false;
		}

		internal override void EngineUpdate()
		{
			float dt = Time.deltaTime;
			Vector3 pos = Position;
			if (!m_HasPath || m_IsStopped || dt <= 0f)
			{
				m_Velocity = Vector3.zero;
				m_DesiredVelocity = Vector3.zero;
				return;
			}
			Vector3 to = m_Destination - pos;
			float distance = to.magnitude;
			if (distance <= Math.Max(m_StoppingDistance, 1e-4f))
			{
				m_Velocity = Vector3.zero;
				m_DesiredVelocity = Vector3.zero;
				return;
			}
			Vector3 dir = to / distance;
			m_DesiredVelocity = dir * m_Speed;
			float step = Math.Min(m_Speed * dt, distance - m_StoppingDistance);
			if (step < 0f) step = 0f;
			Vector3 next = pos + dir * step;
			m_Velocity = (next - pos) / dt;
			m_NextPosition = next;
			if (m_UpdatePosition) transform.position = next;
			if (m_UpdateRotation)
			{
				var flat = new Vector3(dir.x, 0f, dir.z);
				if (flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
			}
		}
	}
}
