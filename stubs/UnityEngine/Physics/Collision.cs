// Stand-in for the Unity engine (UnityEngine.Collision): own code written from the game's callers.
namespace UnityEngine
{
	/// <summary>
	/// What OnCollisionEnter receives, from this object's view: the other collider, the relative velocity, the
	/// impulse on this side and one contact. A body's step sends it when its colliders start to overlap another solid
	/// collider; the impulse is reported only (no bounce or push acts).
	/// </summary>
	public class Collision
	{
		private readonly Collider m_Collider;
		private readonly Vector3 m_RelativeVelocity;
		private readonly Vector3 m_Impulse;
		private readonly ContactPoint[] m_Contacts;

		public Collision() : this(null, Vector3.zero, Vector3.zero, new ContactPoint[0]) { }

		public Collision(Collider other, Vector3 relativeVelocity, Vector3 impulse, params ContactPoint[] contacts)
		{
			m_Collider = other;
			m_RelativeVelocity = relativeVelocity;
			m_Impulse = impulse;
			m_Contacts = contacts ?? new ContactPoint[0];
		}

		/// <summary>The collider hit.</summary>
		public Collider collider { get { return m_Collider; } }
		public GameObject gameObject { get { return m_Collider == null ? null : m_Collider.gameObject; } }
		public Transform transform { get { return m_Collider == null ? null : m_Collider.transform; } }
		public Rigidbody rigidbody { get { return m_Collider == null ? null : m_Collider.attachedRigidbody; } }
		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
		public Vector3 impulse { get { return m_Impulse; } }
		public int contactCount { get { return m_Contacts.Length; } }

		/// <summary>A copy of the contacts, as Unity's property allocates a new array.</summary>
		public ContactPoint[] contacts { get { return (ContactPoint[])m_Contacts.Clone(); } }

		public ContactPoint GetContact(int index) { return m_Contacts[index]; }
	}
}
