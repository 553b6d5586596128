// Stand-in for the Unity engine (UnityEngine.Canvas, UnityEngine.RenderMode, UnityEngine.UI.CanvasScaler): own code written from the game's callers.
// A root canvas in screen space covers the screen: its rect is the screen over its scale factor, its world units are pixels.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		[SerializeField] private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
		[SerializeField] private Camera m_Camera;
		[SerializeField] private float m_PlaneDistance = 100f;
		[SerializeField] private bool m_OverrideSorting;
		[SerializeField] private int m_SortingOrder;
		[SerializeField] private bool m_PixelPerfect;
		[NonSerialized] private float m_ScaleFactor = 1f;

		public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
		public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
		public float planeDistance { get { return m_PlaneDistance; } set { m_PlaneDistance = value; } }
		public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public bool pixelPerfect { get { return m_PixelPerfect; } set { m_PixelPerfect = value; } }

		/// <summary>True if no enabled canvas is above this one.</summary>
		public bool isRootCanvas
		{
			get
			{
				for (var t = transform == null ? null : transform.parent; t != null; t = t.parent)
				{
					var c = t.GetComponent<Canvas>();
					if (c != null && c.enabled) return false;
				}
				return true;
			}
		}

		public Canvas rootCanvas
		{
			get
			{
				var root = this;
				for (var t = transform == null ? null : transform.parent; t != null; t = t.parent)
				{
					var c = t.GetComponent<Canvas>();
					if (c != null && c.enabled) root = c;
				}
				return root;
			}
		}

		/// <summary>The scale of a root screen-space canvas (a CanvasScaler sets it); nested and world-space canvases answer their root's or 1.</summary>
		public float scaleFactor
		{
			get
			{
				if (!isRootCanvas) return rootCanvas.scaleFactor;
				return m_RenderMode == RenderMode.WorldSpace ? 1f : m_ScaleFactor;
			}
			set
			{
				if (value <= 0f || !isRootCanvas || m_RenderMode == RenderMode.WorldSpace) return;
				m_ScaleFactor = value;
				Drive();
			}
		}

		internal override void EngineAwake() { Drive(); }

		internal override void EngineUpdate() { Drive(); }

		/// <summary>Places a root screen-space canvas over the screen.</summary>
		private void Drive()
		{
			// A Screen Space - Camera canvas is laid out here like an overlay in pixels, with its
			// camera and plane distance unused, while Unity places it in front of that camera at
			// the plane distance.
			if (m_RenderMode == RenderMode.WorldSpace || !isRootCanvas) return;
			var rt = transform as RectTransform;
			if (rt == null) return;
			float s = m_ScaleFactor;
			var size = new Vector2(Screen.width / s, Screen.height / s);
			if (rt.anchorMin != Vector2.zero) rt.anchorMin = Vector2.zero;
			if (rt.anchorMax != Vector2.zero) rt.anchorMax = Vector2.zero;
			var half = new Vector2(0.5f, 0.5f);
			if (rt.pivot != half) rt.pivot = half;
			if (rt.sizeDelta != size) rt.sizeDelta = size;
			var scale = new Vector3(s, s, s);
			if (rt.localScale != scale) rt.localScale = scale;
			var pos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
			if (rt.position != pos) rt.position = pos;
			if (rt.rotation != Quaternion.identity) rt.rotation = Quaternion.identity;
		}
	}
}

namespace UnityEngine.UI
{
	/// <summary>Sets its canvas's scale factor from the screen size each frame, as the engine's scaler does.</summary>
	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }

		public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

		[SerializeField] private ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
		[SerializeField] private float m_ScaleFactor = 1f;
		[SerializeField] private Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
		[SerializeField] private ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
		[SerializeField] private float m_MatchWidthOrHeight;
		[SerializeField] private float m_ReferencePixelsPerUnit = 100f;

		protected CanvasScaler() { }

		public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Math.Max(0.01f, value); } }
		public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; } }
		public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
		public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }

		public Vector2 referenceResolution
		{
			get { return m_ReferenceResolution; }
			set
			{
				const float minimum = 0.00001f;
				m_ReferenceResolution = new Vector2(Math.Max(value.x, minimum), Math.Max(value.y, minimum));
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			Handle();
		}

		protected virtual void Update() { Handle(); }

		protected virtual void Handle()
		{
			var canvas = GetComponent<Canvas>();
			if (canvas == null || !canvas.isRootCanvas || canvas.renderMode == RenderMode.WorldSpace) return;
			// ConstantPhysicalSize gives a scale of 1 here, while Unity derives it from the
			// screen's DPI. The reference pixels per unit is never passed on to the canvas,
			// although Unity's scaler sets it there.
			float s = m_UiScaleMode == ScaleMode.ScaleWithScreenSize ? ScreenSizeScale() : m_UiScaleMode == ScaleMode.ConstantPixelSize ? m_ScaleFactor : 1f;
			if (canvas.scaleFactor != s) canvas.scaleFactor = s;
		}

		private float ScreenSizeScale()
		{
			float w = Screen.width, h = Screen.height;
			switch (m_ScreenMatchMode)
			{
				case ScreenMatchMode.Expand:
					return Math.Min(w / m_ReferenceResolution.x, h / m_ReferenceResolution.y);
				case ScreenMatchMode.Shrink:
					return Math.Max(w / m_ReferenceResolution.x, h / m_ReferenceResolution.y);
				default:
					float logW = (float)Math.Log(w / m_ReferenceResolution.x, 2);
					float logH = (float)Math.Log(h / m_ReferenceResolution.y, 2);
					float t = Mathf.Clamp01(m_MatchWidthOrHeight);
					return (float)Math.Pow(2, logW + (logH - logW) * t);
			}
		}
	}
}
