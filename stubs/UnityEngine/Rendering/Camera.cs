// Stand-in for the Unity engine (UnityEngine.Camera): own code written from the game's callers.
// A camera renders nothing, but its projection is real: the screen/viewport/world conversions use its transform's
// position and rotation, its field of view (or orthographic size), clip planes, viewport rect and the screen size
// (Screen, 1280x720, or the target texture's size).
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		/// <summary>Every camera made so far, in creation order; destroyed ones are dropped as they are met.</summary>
		private static readonly List<Camera> s_Cameras = new List<Camera>();

		[SerializeField] private float m_FieldOfView = 60f;
		[SerializeField] private float m_NearClipPlane = 0.3f;
		[SerializeField] private float m_FarClipPlane = 1000f;
		[SerializeField] private bool m_Orthographic;
		[SerializeField] private float m_OrthographicSize = 5f;
		[SerializeField] private float m_Depth;
		[SerializeField] private int m_CullingMask = -1;
		[SerializeField] private Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		[SerializeField] private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
		[SerializeField] private RenderTexture m_TargetTexture;
		[SerializeField] private OpaqueSortMode m_OpaqueSortMode = OpaqueSortMode.Default;
		[SerializeField] private float[] m_LayerCullDistances = new float[32];
		[SerializeField] private float m_Aspect = -1f;

		private Camera()
		{
			lock (s_Cameras) s_Cameras.Add(this);
		}

		private bool IsLive
		{
			get { return !m_Destroyed && gameObject != null && !gameObject.IsAsset; }
		}

		/// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
		public static Camera main
		{
			get
			{
				lock (s_Cameras)
				{
					s_Cameras.RemoveAll(c => c.m_Destroyed);
					foreach (var c in s_Cameras)
						if (c.IsLive && c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
				}
				return null;
			}
		}

		/// <summary>The camera being rendered with: nothing is ever rendered, so none.</summary>
		public static Camera current { get { return null; } }

		public static Camera[] allCameras
		{
			get
			{
				lock (s_Cameras)
				{
					s_Cameras.RemoveAll(c => c.m_Destroyed);
					return s_Cameras.FindAll(c => c.IsLive && c.isActiveAndEnabled).ToArray();
				}
			}
		}

		public static int allCamerasCount { get { return allCameras.Length; } }

		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = Mathf.Clamp(value, 1e-5f, 179f); } }
		public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
		public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float depth { get { return m_Depth; } set { m_Depth = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
		public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
		public OpaqueSortMode opaqueSortMode { get { return m_OpaqueSortMode; } set { m_OpaqueSortMode = value; } }

		/// <summary>Per-layer cull distances (0 = the far clip plane); a copy, as in Unity.</summary>
		public float[] layerCullDistances
		{
			get { return (float[])m_LayerCullDistances.Clone(); }
			set
			{
				if (value == null || value.Length != 32) throw new ArgumentException("Array needs to contain exactly 32 floats for layerCullDistances.");
				m_LayerCullDistances = (float[])value.Clone();
			}
		}

		private float TargetWidth { get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; } }
		private float TargetHeight { get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; } }

		/// <summary>The viewport rect in pixels of the screen (or of the target texture).</summary>
		public Rect pixelRect
		{
			get
			{
				float w = TargetWidth, h = TargetHeight;
				float x0 = Mathf.Clamp01(m_Rect.xMin), y0 = Mathf.Clamp01(m_Rect.yMin);
				float x1 = Mathf.Clamp01(m_Rect.xMax), y1 = Mathf.Clamp01(m_Rect.yMax);
				return new Rect(x0 * w, y0 * h, Math.Max(0f, x1 - x0) * w, Math.Max(0f, y1 - y0) * h);
			}
		}

		public int pixelWidth { get { return (int)Math.Round(pixelRect.width); } }
		public int pixelHeight { get { return (int)Math.Round(pixelRect.height); } }

		/// <summary>Width over height of the viewport, unless set.</summary>
		public float aspect
		{
			get
			{
				if (m_Aspect > 0f) return m_Aspect;
				var r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
			set { m_Aspect = value; }
		}

		public void ResetAspect() { m_Aspect = -1f; }

		/// <summary>Nothing is drawn.</summary>
		public void Render() { }

		// ---- projection ----

		private Vector3 Position { get { return transform.position; } }
		private Quaternion Rotation { get { return transform.rotation; } }

		/// <summary>Half the view's height at distance 1 (perspective) or in world units (orthographic).</summary>
		private float HalfHeight(float distance)
		{
			if (m_Orthographic) return m_OrthographicSize;
			return Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
		}

		/// <summary>x, y in 0..1 over the viewport; z is the distance in front of the camera along its forward.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var local = Quaternion.Inverse(Rotation) * (position - Position);
			float z = local.z;
			float d = z;
			if (!m_Orthographic && Math.Abs(d) < 1e-7f) d = d < 0f ? -1e-7f : 1e-7f;
			float hh = HalfHeight(d);
			float hw = hh * aspect;
			return new Vector3(local.x / hw * 0.5f + 0.5f, local.y / hh * 0.5f + 0.5f, z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

		/// <summary>The world point at viewport x, y and at distance z in front of the camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float hh = HalfHeight(position.z);
			float hw = hh * aspect;
			var local = new Vector3((position.x * 2f - 1f) * hw, (position.y * 2f - 1f) * hh, position.z);
			return Position + Rotation * local;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			var r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			var r = pixelRect;
			return new Vector3(r.width > 0f ? (position.x - r.x) / r.width : 0f, r.height > 0f ? (position.y - r.y) / r.height : 0f, position.z);
		}

		/// <summary>A ray from the near clip plane through the viewport point (x, y in 0..1).</summary>
		public Ray ViewportPointToRay(Vector3 position)
		{
			var origin = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
			if (m_Orthographic) return new Ray(origin, Rotation * Vector3.forward);
			var far = ViewportToWorldPoint(new Vector3(position.x, position.y, 1f));
			return new Ray(origin, far - Position);
		}

		/// <summary>A ray from the near clip plane through the screen point (pixels).</summary>
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}
}
