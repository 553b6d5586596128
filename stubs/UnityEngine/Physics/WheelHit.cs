// Stand-in for the Unity engine (UnityEngine.WheelHit): own code written from the game's callers.
namespace UnityEngine
{
	/// <summary>The ground contact of a wheel collider.</summary>
	public struct WheelHit
	{
		private Collider m_Collider;

		public Vector3 point;
		public Vector3 normal;
		public Vector3 forwardDir;
		public Vector3 sidewaysDir;
		public float force;
		public float forwardSlip;
		public float sidewaysSlip;

		public Collider collider
		{
			get { return m_Collider; }
			set { m_Collider = value; }
		}
	}
}
