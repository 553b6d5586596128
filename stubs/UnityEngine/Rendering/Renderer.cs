// Stand-in for the Unity engine (UnityEngine.Renderer and its kinds): own code written from the game's callers.
// Renderers keep their values and draw nothing. Their bounds are real: the world box of the mesh, sprite or line
// (a unit cube where there is none) under the object's transform.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private Material[] m_Materials;
		[SerializeField] private ShadowCastingMode m_CastShadows = ShadowCastingMode.On;
		[SerializeField] private bool m_ReceiveShadows = true;
		[SerializeField] private int m_SortingOrder;
		[SerializeField] private string m_SortingLayerName = "Default";
		/// <summary>The material copies this renderer made itself (slot by slot); a clone does not own them.</summary>
		[NonSerialized] private Material[] m_OwnMaterials;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		/// <summary>Nothing is culled: a renderer is visible while it is enabled on an active object.</summary>
		public bool isVisible { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }

		public ShadowCastingMode shadowCastingMode
		{
			get { return m_CastShadows; }
			set { m_CastShadows = value; }
		}

		public bool receiveShadows
		{
			get { return m_ReceiveShadows; }
			set { m_ReceiveShadows = value; }
		}

		public int sortingOrder
		{
			get { return m_SortingOrder; }
			set { m_SortingOrder = value; }
		}

		public string sortingLayerName
		{
			get { return m_SortingLayerName; }
			set { m_SortingLayerName = value ?? "Default"; }
		}

		/// <summary>A renderer that was given no material shows the shared Default-Material in its one slot.</summary>
		private Material[] Slots()
		{
			if (m_Materials == null || m_Materials.Length == 0) m_Materials = new[] { Material.Default };
			return m_Materials;
		}

		private Material Instance(int slot)
		{
			var slots = Slots();
			var m = slots[slot];
			if (m_OwnMaterials != null && slot < m_OwnMaterials.Length && !IsNull(m) && ReferenceEquals(m_OwnMaterials[slot], m)) return m;
			var copy = IsNull(m) ? new Material(Material.Default) : new Material(m);
			copy.name = (IsNull(m) ? Material.Default.name : m.name) + " (Instance)";
			if (m_OwnMaterials == null || m_OwnMaterials.Length < slots.Length) Array.Resize(ref m_OwnMaterials, slots.Length);
			m_OwnMaterials[slot] = copy;
			slots[slot] = copy;
			return copy;
		}

		public Material sharedMaterial
		{
			get { return Slots()[0]; }
			set { Slots()[0] = value; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])Slots().Clone(); }
			set { m_Materials = value == null ? null : (Material[])value.Clone(); }
		}

		/// <summary>This renderer's own copy of its first material, made on first access, as in Unity.</summary>
		public Material material
		{
			get { return Instance(0); }
			set { Slots()[0] = value; }
		}

		/// <summary>This renderer's own copies of all its materials, in a new array.</summary>
		public Material[] materials
		{
			get
			{
				var slots = Slots();
				for (int i = 0; i < slots.Length; i++) Instance(i);
				return (Material[])slots.Clone();
			}
			set { sharedMaterials = value; }
		}

		/// <summary>World-space axis-aligned box around what this renderer shows.</summary>
		public Bounds bounds { get { return GetWorldBounds(); } }

		internal virtual Bounds GetWorldBounds()
		{
			Bounds local;
			if (!TryGetLocalBounds(out local)) local = new Bounds(Vector3.zero, Vector3.one);
			return ToWorld(transform, local);
		}

		/// <summary>The local box of the shown geometry, when there is one.</summary>
		internal virtual bool TryGetLocalBounds(out Bounds local)
		{
			local = default(Bounds);
			return false;
		}

		internal static Bounds ToWorld(Transform t, Bounds local)
		{
			if (t == null) return local;
			var min = local.min;
			var max = local.max;
			Bounds result = new Bounds(t.TransformPoint(min), Vector3.zero);
			for (int i = 1; i < 8; i++)
			{
				var corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
				result.Encapsulate(t.TransformPoint(corner));
			}
			return result;
		}
	}

	public class MeshRenderer : Renderer
	{
		internal override bool TryGetLocalBounds(out Bounds local)
		{
			var filter = gameObject == null ? null : gameObject.GetComponent<MeshFilter>();
			var mesh = filter == null ? null : filter.sharedMesh;
			local = mesh == null ? default(Bounds) : mesh.bounds;
			return mesh != null;
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
		[SerializeField] private Mesh m_Mesh;
		[SerializeField] private Transform[] m_Bones = new Transform[0];
		[SerializeField] private Transform m_RootBone;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}

		public Transform[] bones
		{
			get { return m_Bones == null ? new Transform[0] : (Transform[])m_Bones.Clone(); }
			set { m_Bones = value == null ? new Transform[0] : (Transform[])value.Clone(); }
		}

		public Transform rootBone
		{
			get { return m_RootBone; }
			set { m_RootBone = value; }
		}

		/// <summary>
		/// The mesh's stored bounds are placed under this object's own transform, and bones and
		/// rootBone never move or reshape the box, whereas Unity's skinned bounds are kept relative
		/// to the root bone and follow it.
		/// </summary>
		internal override bool TryGetLocalBounds(out Bounds local)
		{
			local = m_Mesh == null ? default(Bounds) : m_Mesh.bounds;
			return m_Mesh != null;
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private bool m_FlipX;
		[SerializeField] private bool m_FlipY;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public bool flipX
		{
			get { return m_FlipX; }
			set { m_FlipX = value; }
		}

		public bool flipY
		{
			get { return m_FlipY; }
			set { m_FlipY = value; }
		}

		internal override bool TryGetLocalBounds(out Bounds local)
		{
			if (m_Sprite == null)
			{
				local = new Bounds(Vector3.zero, Vector3.zero);
				return true;
			}
			local = m_Sprite.bounds;
			var c = local.center;
			if (m_FlipX) c.x = -c.x;
			if (m_FlipY) c.y = -c.y;
			local.center = c;
			return true;
		}
	}

	public sealed class LineRenderer : Renderer
	{
		[SerializeField] private Vector3[] m_Positions = { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 1f) };
		[SerializeField] private bool m_UseWorldSpace = true;
		[SerializeField] private bool m_Loop;
		[SerializeField] private float m_StartWidth = 1f;
		[SerializeField] private float m_EndWidth = 1f;
		[SerializeField] private float m_WidthMultiplier = 1f;
		[SerializeField] private Color m_StartColor = Color.white;
		[SerializeField] private Color m_EndColor = Color.white;

		public int positionCount
		{
			get { return m_Positions.Length; }
			set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= m_Positions.Length) throw new ArgumentOutOfRangeException("index");
			m_Positions[index] = position;
		}

		public Vector3 GetPosition(int index)
		{
			if (index < 0 || index >= m_Positions.Length) throw new ArgumentOutOfRangeException("index");
			return m_Positions[index];
		}

		/// <summary>Sets the first positionCount points (the count stays as it is).</summary>
		public void SetPositions(Vector3[] positions)
		{
			if (positions == null) throw new ArgumentNullException("positions");
			Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
		}

		public int GetPositions(Vector3[] positions)
		{
			if (positions == null) throw new ArgumentNullException("positions");
			int n = Math.Min(positions.Length, m_Positions.Length);
			Array.Copy(m_Positions, positions, n);
			return n;
		}

		public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }
		public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }
		public float widthMultiplier { get { return m_WidthMultiplier; } set { m_WidthMultiplier = value; } }
		public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
		public Color endColor { get { return m_EndColor; } set { m_EndColor = value; } }

		internal override bool TryGetLocalBounds(out Bounds local)
		{
			local = default(Bounds);
			if (m_Positions.Length == 0 || m_UseWorldSpace) return false;
			local = new Bounds(m_Positions[0], Vector3.zero);
			foreach (var p in m_Positions) local.Encapsulate(p);
			return true;
		}

		/// <summary>A world-space line's box is the box of its points.</summary>
		internal override Bounds GetWorldBounds()
		{
			if (!m_UseWorldSpace || m_Positions.Length == 0) return base.GetWorldBounds();
			// The box covers the points only, with no room for startWidth, endWidth or
			// widthMultiplier, whereas Unity's line bounds grow by the line's width.
			var b = new Bounds(m_Positions[0], Vector3.zero);
			foreach (var p in m_Positions) b.Encapsulate(p);
			return b;
		}
	}

	public sealed class TrailRenderer : Renderer
	{
		[SerializeField] private float m_Time = 5f;
		[SerializeField] private float m_StartWidth = 1f;
		[SerializeField] private float m_EndWidth = 1f;
		[SerializeField] private bool m_Emitting = true;

		public float time { get { return m_Time; } set { m_Time = value; } }
		public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }
		public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }
		public bool emitting { get { return m_Emitting; } set { m_Emitting = value; } }

		/// <summary>No trail is recorded, so there is never a point to clear.</summary>
		public int positionCount { get { return 0; } }

		public void Clear() { }
	}

	/// <summary>
	/// No local bounds are given here, so bounds is always the unit cube under the transform
	/// whatever particles live, whereas Unity's box encloses the live particles.
	/// </summary>
	public sealed class ParticleSystemRenderer : Renderer
	{
		[SerializeField] private Mesh m_Mesh;
		[SerializeField] private float m_LengthScale = 2f;
		[SerializeField] private float m_VelocityScale;

		public Mesh mesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}

		public float lengthScale
		{
			get { return m_LengthScale; }
			set { m_LengthScale = value; }
		}

		public float velocityScale
		{
			get { return m_VelocityScale; }
			set { m_VelocityScale = value; }
		}
	}
}
