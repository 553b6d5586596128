// Stand-in for the Unity engine (UnityEngine.Mesh, UnityEngine.MeshFilter): own code written from the game's callers.
// A mesh keeps its vertex data (copies in and out, as Unity's arrays are) and its bounds; nothing is uploaded or drawn.
using System;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		[SerializeField] private Vector3[] m_Vertices = new Vector3[0];
		[SerializeField] private Vector3[] m_Normals = new Vector3[0];
		[SerializeField] private Vector2[] m_UV = new Vector2[0];
		[SerializeField] private int[] m_Triangles = new int[0];
		[SerializeField] private Bounds m_Bounds;

		public Mesh() { }

		private static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		/// <summary>A copy of the vertex array; assign the changed array back, as with Unity. Assigning recalculates the bounds.</summary>
		public Vector3[] vertices
		{
			get { return Copy(m_Vertices); }
			set
			{
				m_Vertices = Copy(value);
				if (m_Normals.Length != 0 && m_Normals.Length != m_Vertices.Length) m_Normals = new Vector3[0];
				if (m_UV.Length != 0 && m_UV.Length != m_Vertices.Length) m_UV = new Vector2[0];
				RecalculateBounds();
			}
		}

		public int vertexCount { get { return m_Vertices.Length; } }

		public Vector3[] normals
		{
			get { return Copy(m_Normals); }
			set { m_Normals = Copy(value); }
		}

		public Vector2[] uv
		{
			get { return Copy(m_UV); }
			set { m_UV = Copy(value); }
		}

		/// <summary>Setting the triangles recalculates the bounds, as Unity does.</summary>
		public int[] triangles
		{
			get { return Copy(m_Triangles); }
			set
			{
				m_Triangles = Copy(value);
				RecalculateBounds();
			}
		}

		public int subMeshCount { get { return 1; } }

		/// <summary>Local-space bounds: computed from the vertices when they or the triangles are set, or by RecalculateBounds, or what was set.</summary>
		public Bounds bounds
		{
			get { return m_Bounds; }
			set { m_Bounds = value; }
		}

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_Normals = new Vector3[0];
			m_UV = new Vector2[0];
			m_Triangles = new int[0];
			m_Bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				m_Bounds = new Bounds();
				return;
			}
			var b = new Bounds(m_Vertices[0], Vector3.zero);
			for (int i = 1; i < m_Vertices.Length; i++) b.Encapsulate(m_Vertices[i]);
			m_Bounds = b;
		}

		/// <summary>Area-weighted vertex normals from the triangles.</summary>
		public void RecalculateNormals()
		{
			var n = new Vector3[m_Vertices.Length];
			for (int t = 0; t + 2 < m_Triangles.Length; t += 3)
			{
				int a = m_Triangles[t], b = m_Triangles[t + 1], c = m_Triangles[t + 2];
				if (a < 0 || b < 0 || c < 0 || a >= n.Length || b >= n.Length || c >= n.Length) continue;
				var face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				n[a] += face;
				n[b] += face;
				n[c] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_Normals = n;
		}

		/// <summary>The copy a MeshFilter makes when its mesh is first read: "name Instance".</summary>
		internal Mesh MakeInstance()
		{
			var m = new Mesh();
			m.m_Vertices = Copy(m_Vertices);
			m.m_Normals = Copy(m_Normals);
			m.m_UV = Copy(m_UV);
			m.m_Triangles = Copy(m_Triangles);
			m.m_Bounds = m_Bounds;
			m.name = name + " Instance";
			return m;
		}
	}

	public sealed class MeshFilter : Component
	{
		[SerializeField] private Mesh m_Mesh;
		[NonSerialized] private Mesh m_OwnMesh;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}

		/// <summary>This filter's own copy of its mesh, made on first access (a new empty mesh when it has none), as in Unity.</summary>
		public Mesh mesh
		{
			get
			{
				if (!IsNull(m_Mesh) && ReferenceEquals(m_Mesh, m_OwnMesh)) return m_Mesh;
				m_OwnMesh = IsNull(m_Mesh) ? new Mesh() : m_Mesh.MakeInstance();
				m_Mesh = m_OwnMesh;
				return m_Mesh;
			}
			set { m_Mesh = value; }
		}
	}
}
