// Stand-in for the Unity engine (UnityEngine.UI.Selectable, Button, Slider): own code written from the game's callers.
// A press or a click is the host or a test calling the pointer handlers; the controls answer as the engine's do.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }

		[SerializeField] private bool m_Interactable = true;
		[SerializeField] private Transition m_Transition = Transition.ColorTint;
		[SerializeField] private Graphic m_TargetGraphic;
		[NonSerialized] private bool m_PointerDown;

		protected Selectable() { }

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public Transition transition
		{
			get { return m_Transition; }
			set { m_Transition = value; }
		}

		public Graphic targetGraphic
		{
			get { return m_TargetGraphic; }
			set { m_TargetGraphic = value; }
		}

		/// <summary>The target graphic as an Image (null if it is another graphic).</summary>
		public Image image
		{
			get { return m_TargetGraphic as Image; }
			set { m_TargetGraphic = value; }
		}

		/// <summary>Whether a pointer is pressed on this control now.</summary>
		protected bool isPointerDown { get { return m_PointerDown; } }

		/// <summary>
		/// Unity's IsInteractable also returns false when an enclosing CanvasGroup turns
		/// interaction off. This stub reads only the interactable flag.
		/// </summary>
		public virtual bool IsInteractable() { return m_Interactable; }

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
			m_PointerDown = true;
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
			m_PointerDown = false;
		}

		protected override void OnDisable()
		{
			m_PointerDown = false;
			base.OnDisable();
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		protected Button() { }

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick ?? (m_OnClick = new ButtonClickedEvent()); }
			set { m_OnClick = value; }
		}

		/// <summary>A left click on an active, interactable button invokes onClick.</summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
			Press();
		}

		private void Press()
		{
			if (!IsActive() || !IsInteractable()) return;
			onClick.Invoke();
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class Slider : Selectable, IDragHandler
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] private float m_MinValue;
		[SerializeField] private float m_MaxValue = 1f;
		[SerializeField] private bool m_WholeNumbers;
		[SerializeField] protected float m_Value;
		[SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

		protected Slider() { }

		public float minValue
		{
			get { return m_MinValue; }
			set
			{
				if (m_MinValue == value) return;
				m_MinValue = value;
				Set(m_Value);
			}
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set
			{
				if (m_MaxValue == value) return;
				m_MaxValue = value;
				Set(m_Value);
			}
		}

		public bool wholeNumbers
		{
			get { return m_WholeNumbers; }
			set
			{
				if (m_WholeNumbers == value) return;
				m_WholeNumbers = value;
				Set(m_Value);
			}
		}

		/// <summary>The value, kept within minValue..maxValue (and whole if wholeNumbers); a change invokes onValueChanged.</summary>
		public virtual float value
		{
			get { return m_WholeNumbers ? (float)Math.Round(m_Value, MidpointRounding.ToEven) : m_Value; }
			set { Set(value); }
		}

		/// <summary>The value as a fraction of minValue..maxValue.</summary>
		public float normalizedValue
		{
			get
			{
				if (Math.Abs(m_MaxValue - m_MinValue) < 1e-6f) return 0f;
				return Mathf.Clamp01((value - m_MinValue) / (m_MaxValue - m_MinValue));
			}
			set { this.value = m_MinValue + (m_MaxValue - m_MinValue) * Mathf.Clamp01(value); }
		}

		public SliderEvent onValueChanged
		{
			get { return m_OnValueChanged ?? (m_OnValueChanged = new SliderEvent()); }
			set { m_OnValueChanged = value; }
		}

		public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

		protected virtual void Set(float input) { Set(input, true); }

		/// <summary>
		/// Unity's Slider also moves its fill and handle rects when the value changes. This stub
		/// has neither, so only the value and the callback change.
		/// </summary>
		protected virtual void Set(float input, bool sendCallback)
		{
			float newValue = ClampValue(input);
			if (m_Value == newValue) return;
			m_Value = newValue;
			if (sendCallback) onValueChanged.Invoke(newValue);
		}

		private float ClampValue(float input)
		{
			float lo = Math.Min(m_MinValue, m_MaxValue), hi = Math.Max(m_MinValue, m_MaxValue);
			float v = Mathf.Clamp(input, lo, hi);
			if (m_WholeNumbers) v = (float)Math.Round(v, MidpointRounding.ToEven);
			return v;
		}

		/// <summary>A press sets the value from where the pointer is along the slider's rect (left to right).</summary>
		public override void OnPointerDown(PointerEventData eventData)
		{
			base.OnPointerDown(eventData);
			if (eventData != null && eventData.button == PointerEventData.InputButton.Left) UpdateDrag(eventData);
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (eventData == null || eventData.button != PointerEventData.InputButton.Left) return;
			UpdateDrag(eventData);
		}

		/// <summary>
		/// Unity maps the pointer onto the handle's or fill's container rect, follows the slider's
		/// direction and uses the press camera. This stub always uses its own rect, left to right,
		/// with no camera.
		/// </summary>
		private void UpdateDrag(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable()) return;
			var rt = transform as RectTransform;
			if (rt == null) return;
			Vector3 world;
			if (!RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, eventData.position, null, out world)) return;
			var local = rt.InverseTransformPoint(world);
			var r = rt.rect;
			if (r.width <= 0f) return;
			normalizedValue = (local.x - r.xMin) / r.width;
		}
	}
}
