// Stand-in for the Unity engine (UnityEngine.MeshCollider): own code written from the game's callers.
namespace UnityEngine
{
	/// <summary>A mesh collider: the queries see the bounds of its mesh (a unit box when it has none).</summary>
	public class MeshCollider : Collider
	{
		[SerializeField] private Mesh m_Mesh;
		[SerializeField] private bool m_Convex;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}

		public bool convex
		{
			get { return m_Convex; }
			set { m_Convex = value; }
		}

		internal override Bounds ComputeWorldBounds()
		{
			if (m_Mesh == null) return PhysicsWorld.TransformBounds(transform, Vector3.zero, Vector3.one);
			var local = m_Mesh.bounds;
			return PhysicsWorld.TransformBounds(transform, local.center, local.size);
		}
	}
}
