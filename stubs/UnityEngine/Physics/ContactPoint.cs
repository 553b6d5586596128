// Stand-in for the Unity engine (UnityEngine.ContactPoint): own code written from the game's callers.
namespace UnityEngine
{
	/// <summary>One point of a collision: a body's step builds one for each collision it sends.</summary>
	public struct ContactPoint
	{
		private Vector3 m_Point;
		private Vector3 m_Normal;
		private Collider m_ThisCollider;
		private Collider m_OtherCollider;
		private float m_Separation;

		public ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider)
		{
			m_Point = point;
			m_Normal = normal;
			m_ThisCollider = thisCollider;
			m_OtherCollider = otherCollider;
			m_Separation = 0f;
		}

		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public Collider thisCollider { get { return m_ThisCollider; } }
		public Collider otherCollider { get { return m_OtherCollider; } }
		public float separation { get { return m_Separation; } }
	}
}
