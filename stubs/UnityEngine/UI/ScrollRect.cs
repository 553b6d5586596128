// Stand-in for the Unity engine (UnityEngine.UI.ScrollRect): own code written from the game's callers.
// A drag is the host or a test calling the drag handlers: the content follows the pointer; there is no inertia or elasticity.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField] private RectTransform m_Content;
		[SerializeField] private bool m_Horizontal = true;
		[SerializeField] private bool m_Vertical = true;
		[SerializeField] private bool m_Inertia = true;
		[SerializeField] private float m_DecelerationRate = 0.135f;
		[SerializeField] private float m_ScrollSensitivity = 1f;
		[SerializeField] private RectTransform m_Viewport;
		[SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		[NonSerialized] private Vector2 m_Velocity;
		[NonSerialized] private bool m_Dragging;
		[NonSerialized] private Vector2 m_PointerStartLocalCursor;
		[NonSerialized] private Vector2 m_ContentStartPosition;
		[NonSerialized] private Vector2 m_PrevPosition;
		[NonSerialized] private bool m_HasPrev;

		protected ScrollRect() { }

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
		public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
		public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }

		public ScrollRectEvent onValueChanged
		{
			get { return m_OnValueChanged ?? (m_OnValueChanged = new ScrollRectEvent()); }
			set { m_OnValueChanged = value; }
		}

		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

		protected RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : transform as RectTransform; } }

		public void StopMovement() { m_Velocity = Vector2.zero; }

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (!CanDrag(eventData)) return;
			m_PointerStartLocalCursor = LocalCursor(eventData);
			m_ContentStartPosition = m_Content.anchoredPosition;
			m_Dragging = true;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!m_Dragging || !CanDrag(eventData)) return;
			var cursor = LocalCursor(eventData);
			// The target is used unchanged. There is no movement type here, so the content is
			// never held within the view the way Unity's Clamped mode holds it.
			SetContentAnchoredPosition(m_ContentStartPosition + (cursor - m_PointerStartLocalCursor));
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
			m_Dragging = false;
		}

		private bool CanDrag(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return false;
			return IsActive() && m_Content != null && viewRect != null;
		}

		private Vector2 LocalCursor(PointerEventData eventData)
		{
			var view = viewRect;
			Vector3 world;
			// The point is always mapped with no camera, where Unity uses the event's press
			// camera. When the point does not fall on the view's plane, this returns the start
			// cursor, so a drag puts the content back at its start position. Unity's OnDrag
			// returns instead and leaves the content where it is.
			if (eventData == null || !RectTransformUtility.ScreenPointToWorldPointInRectangle(view, eventData.position, null, out world)) return m_PointerStartLocalCursor;
			return view.InverseTransformPoint(world);
		}

		/// <summary>Moves the content, on the axes that scroll.</summary>
		protected virtual void SetContentAnchoredPosition(Vector2 position)
		{
			var current = m_Content.anchoredPosition;
			if (!m_Horizontal) position.x = current.x;
			if (!m_Vertical) position.y = current.y;
			if (position != current) m_Content.anchoredPosition = position;
		}

		/// <summary>Reports a move of the content since the last frame through onValueChanged, as the engine does after the frame's updates.</summary>
		protected virtual void LateUpdate()
		{
			if (m_Content == null) return;
			var p = m_Content.anchoredPosition;
			// Only a move of the content's anchored position sends the event here. Unity also
			// sends it when the view's or the content's bounds change.
			if (m_HasPrev && p != m_PrevPosition) onValueChanged.Invoke(normalizedPosition);
			m_PrevPosition = p;
			m_HasPrev = true;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			m_HasPrev = false;
		}

		protected override void OnDisable()
		{
			m_Dragging = false;
			m_Velocity = Vector2.zero;
			base.OnDisable();
		}

		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set
			{
				SetNormalizedPosition(value.x, 0);
				SetNormalizedPosition(value.y, 1);
			}
		}

		public float horizontalNormalizedPosition
		{
			get { return GetNormalizedPosition(0); }
			set { SetNormalizedPosition(value, 0); }
		}

		public float verticalNormalizedPosition
		{
			get { return GetNormalizedPosition(1); }
			set { SetNormalizedPosition(value, 1); }
		}

		/// <summary>The view's rect and the content's corners, both in the view's local space: min x, min y, max x, max y.</summary>
		private bool Bounds(out float[] view, out float[] contentBounds)
		{
			view = contentBounds = null;
			var v = viewRect;
			if (m_Content == null || v == null) return false;
			var r = v.rect;
			view = new[] { r.xMin, r.yMin, r.xMax, r.yMax };
			var corners = new Vector3[4];
			m_Content.GetWorldCorners(corners);
			contentBounds = new[] { float.MaxValue, float.MaxValue, float.MinValue, float.MinValue };
			foreach (var c in corners)
			{
				var l = v.InverseTransformPoint(c);
				contentBounds[0] = Math.Min(contentBounds[0], l.x);
				contentBounds[1] = Math.Min(contentBounds[1], l.y);
				contentBounds[2] = Math.Max(contentBounds[2], l.x);
				contentBounds[3] = Math.Max(contentBounds[3], l.y);
			}
			return true;
		}

		private float GetNormalizedPosition(int axis)
		{
			float[] view, cont;
			if (!Bounds(out view, out cont)) return 0f;
			float viewSize = view[axis + 2] - view[axis];
			float contentSize = cont[axis + 2] - cont[axis];
			if (contentSize <= viewSize + 1e-4f) return view[axis] > cont[axis] ? 1f : 0f;
			return (view[axis] - cont[axis]) / (contentSize - viewSize);
		}

		private void SetNormalizedPosition(float value, int axis)
		{
			float[] view, cont;
			if (!Bounds(out view, out cont)) return;
			float hidden = (cont[axis + 2] - cont[axis]) - (view[axis + 2] - view[axis]);
			float contentMin = view[axis] - value * hidden;
			var lp = m_Content.localPosition;
			float current = axis == 0 ? lp.x : lp.y;
			float target = current + contentMin - cont[axis];
			if (Math.Abs(current - target) <= 0.01f) return;
			if (axis == 0) lp.x = target; else lp.y = target;
			m_Content.localPosition = lp;
			if (axis == 0) m_Velocity.x = 0f; else m_Velocity.y = 0f;
		}
	}
}
