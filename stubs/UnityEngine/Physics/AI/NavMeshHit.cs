// Stand-in for the Unity engine (UnityEngine.AI.NavMeshHit): own code written from the game's callers.
namespace UnityEngine.AI
{
	/// <summary>A point found on the navigation mesh.</summary>
	public struct NavMeshHit
	{
		private Vector3 m_Position;
		private Vector3 m_Normal;
		private float m_Distance;
		private int m_Mask;
		private bool m_Hit;

		internal NavMeshHit(Vector3 position, Vector3 normal, float distance, int mask, bool hit)
		{
			m_Position = position;
			m_Normal = normal;
			m_Distance = distance;
			m_Mask = mask;
			m_Hit = hit;
		}

		public Vector3 position { get { return m_Position; } set { m_Position = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public int mask { get { return m_Mask; } set { m_Mask = value; } }
		public bool hit { get { return m_Hit; } set { m_Hit = value; } }
	}
}
