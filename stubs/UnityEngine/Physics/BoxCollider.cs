// Stand-in for the Unity engine (UnityEngine.BoxCollider): own code written from the game's callers.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		[SerializeField] private Vector3 m_Center;
		[SerializeField] private Vector3 m_Size = Vector3.one;

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public Vector3 size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		internal override Bounds ComputeWorldBounds()
		{
			return PhysicsWorld.TransformBounds(transform, m_Center, m_Size);
		}
	}
}
