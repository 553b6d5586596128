// Stand-in for the Unity engine (UnityEngine.RectTransform, UnityEngine.RectTransformUtility): own code written from the game's callers.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A transform with a rectangle: anchors in the parent's rect, a pivot and a size.
	/// The local position is the truth (it is the Transform's); anchoredPosition is derived from it
	/// through the parent's rect, so moving either keeps the other in step.
	/// </summary>
	public sealed class RectTransform : Transform
	{
		[SerializeField] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		[SerializeField] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		[SerializeField] private Vector2 m_SizeDelta = new Vector2(100f, 100f);
		[SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		/// <summary>The rect in local space: its size from sizeDelta and the parent's size between the anchors, placed around the pivot.</summary>
		public Rect rect
		{
			get
			{
				var size = Size();
				return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
			}
		}

		public Vector2 anchorMin
		{
			get { return m_AnchorMin; }
			set { Change(() => m_AnchorMin = value); }
		}

		public Vector2 anchorMax
		{
			get { return m_AnchorMax; }
			set { Change(() => m_AnchorMax = value); }
		}

		public Vector2 sizeDelta
		{
			get { return m_SizeDelta; }
			set { Change(() => m_SizeDelta = value); }
		}

		public Vector2 pivot
		{
			get { return m_Pivot; }
			set { Change(() => m_Pivot = value); }
		}

		/// <summary>The pivot's position relative to the anchor reference point in the parent's rect.</summary>
		public Vector2 anchoredPosition
		{
			get
			{
				var offset = AnchorOffset();
				var p = localPosition;
				return new Vector2(p.x - offset.x, p.y - offset.y);
			}
			set
			{
				SetAnchored(this, value, AnchorOffset());
			}
		}

		public Vector3 anchoredPosition3D
		{
			get
			{
				var a = anchoredPosition;
				return new Vector3(a.x, a.y, localPosition.z);
			}
			set
			{
				var p = localPosition;
				if (p.z != value.z) localPosition = new Vector3(p.x, p.y, value.z);
				anchoredPosition = new Vector2(value.x, value.y);
			}
		}

		/// <summary>The lower left corner of the rect relative to the lower left anchor.</summary>
		public Vector2 offsetMin
		{
			get
			{
				var a = anchoredPosition;
				return new Vector2(a.x - m_SizeDelta.x * m_Pivot.x, a.y - m_SizeDelta.y * m_Pivot.y);
			}
			set
			{
				var current = offsetMin;
				var d = new Vector2(value.x - current.x, value.y - current.y);
				var a = anchoredPosition;
				sizeDelta = new Vector2(m_SizeDelta.x - d.x, m_SizeDelta.y - d.y);
				anchoredPosition = new Vector2(a.x + d.x * (1f - m_Pivot.x), a.y + d.y * (1f - m_Pivot.y));
			}
		}

		/// <summary>The upper right corner of the rect relative to the upper right anchor.</summary>
		public Vector2 offsetMax
		{
			get
			{
				var a = anchoredPosition;
				return new Vector2(a.x + m_SizeDelta.x * (1f - m_Pivot.x), a.y + m_SizeDelta.y * (1f - m_Pivot.y));
			}
			set
			{
				var current = offsetMax;
				var d = new Vector2(value.x - current.x, value.y - current.y);
				var a = anchoredPosition;
				sizeDelta = new Vector2(m_SizeDelta.x + d.x, m_SizeDelta.y + d.y);
				anchoredPosition = new Vector2(a.x + d.x * m_Pivot.x, a.y + d.y * m_Pivot.y);
			}
		}

		/// <summary>Fills the array with the rect's corners in world space: bottom left, top left, top right, bottom right.</summary>
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			if (fourCornersArray == null || fourCornersArray.Length < 4)
			{
				Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements.");
				return;
			}
			GetLocalCorners(fourCornersArray);
			for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
		}

		/// <summary>Fills the array with the rect's corners in local space: bottom left, top left, top right, bottom right.</summary>
		public void GetLocalCorners(Vector3[] fourCornersArray)
		{
			if (fourCornersArray == null || fourCornersArray.Length < 4)
			{
				Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements.");
				return;
			}
			var r = rect;
			fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
			fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
			fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
			fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
		}

		// ---- layout math ----

		private RectTransform ParentRect { get { return parent as RectTransform; } }

		private Vector2 Size()
		{
			var p = ParentRect;
			if (p == null) return m_SizeDelta;
			var ps = p.Size();
			return new Vector2(m_SizeDelta.x + ps.x * (m_AnchorMax.x - m_AnchorMin.x), m_SizeDelta.y + ps.y * (m_AnchorMax.y - m_AnchorMin.y));
		}

		/// <summary>Where anchoredPosition (0, 0) lies in the parent's local space.</summary>
		private Vector2 AnchorOffset()
		{
			var p = ParentRect;
			if (p == null) return Vector2.zero;
			var r = p.rect;
			float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
			float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
			return new Vector2(r.x + r.width * ax, r.y + r.height * ay);
		}

		/// <summary>
		/// Applies a change of this rect's anchors, size or pivot as the engine does: its anchoredPosition stays
		/// what it was and the children keep theirs, so their positions follow the new rect.
		/// </summary>
		private void Change(System.Action change)
		{
			var kept = new List<KeyValuePair<RectTransform, Vector2>>();
			Collect(this, kept);
			var own = anchoredPosition;
			change();
			SetAnchored(this, own, AnchorOffset());
			foreach (var kv in kept) kv.Key.RestoreAnchored(kv.Value);
			hasChanged = true;
		}

		private static void Collect(RectTransform t, List<KeyValuePair<RectTransform, Vector2>> list)
		{
			foreach (Transform c in t)
			{
				var rc = c as RectTransform;
				if (rc == null) continue;
				list.Add(new KeyValuePair<RectTransform, Vector2>(rc, rc.anchoredPosition));
				Collect(rc, list);
			}
		}

		private void RestoreAnchored(Vector2 value)
		{
			SetAnchored(this, value, AnchorOffset());
		}

		private static void SetAnchored(RectTransform t, Vector2 value, Vector2 offset)
		{
			var p = t.localPosition;
			var target = new Vector3(value.x + offset.x, value.y + offset.y, p.z);
			if (p != target) t.localPosition = target;
		}
	}

	/// <summary>Screen and rect math of the UI, with the canvas in screen space: a point's world x, y are its pixels when no camera is given.</summary>
	public static class RectTransformUtility
	{
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
		{
			return RectangleContainsScreenPoint(rect, screenPoint, null);
		}

		/// <summary>True if the screen point, carried onto the rect's plane (straight, or along the camera's ray), lies inside the rect.</summary>
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			if (rect == null) return false;
			Vector3 world;
			if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
			var local = rect.InverseTransformPoint(world);
			var r = rect.rect;
			return local.x >= r.xMin && local.x <= r.xMax && local.y >= r.yMin && local.y <= r.yMax;
		}

		internal static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			var origin = new Vector3(screenPoint.x, screenPoint.y, 0f);
			var direction = new Vector3(0f, 0f, 1f);
			if (cam != null)
			{
				var ray = cam.ScreenPointToRay(origin);
				origin = ray.origin;
				direction = ray.direction;
			}
			var normal = rect.rotation * new Vector3(0f, 0f, -1f);
			var point = rect.position;
			float denom = Vector3.Dot(direction, normal);
			if (System.Math.Abs(denom) < 1e-6f)
			{
				worldPoint = Vector3.zero;
				return false;
			}
			float t = Vector3.Dot(point - origin, normal) / denom;
			if (cam != null && t < 0f)
			{
				worldPoint = Vector3.zero;
				return false;
			}
			worldPoint = origin + direction * t;
			return true;
		}
	}
}
