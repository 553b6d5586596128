// Stand-in for the Unity engine (UnityEngine.EventSystems): own code written from the game's callers.
// No event system runs here: a touch is the host or a test building a PointerEventData and calling the handler interfaces.
namespace UnityEngine.EventSystems
{
	/// <summary>Base of the UI components: the engine's messages as protected virtual methods, so a UI class can override them.</summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected UIBehaviour() { }

		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }

		public virtual bool IsActive() { return isActiveAndEnabled; }

		public bool IsDestroyed() { return this == null; }
	}

	/// <summary>A pointer (touch or mouse) event as the handlers receive it.</summary>
	public class PointerEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData() { }

		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public Vector2 scrollDelta { get; set; }
		public InputButton button { get; set; }
		public int clickCount { get; set; }
		public float clickTime { get; set; }
		public bool eligibleForClick { get; set; }
		public bool dragging { get; set; }
		public bool useDragThreshold { get; set; } = true;
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject rawPointerPress { get; set; }
		public GameObject pointerDrag { get; set; }

		public bool used { get; private set; }
		public void Use() { used = true; }
		public void Reset() { used = false; }

		public bool IsPointerMoving() { return delta.sqrMagnitude > 0f; }

		public override string ToString()
		{
			return "<b>Position</b>: " + position + "\n<b>delta</b>: " + delta + "\n<b>pressPosition</b>: " + pressPosition + "\n<b>pointerId</b>: " + pointerId;
		}
	}

	public interface IEventSystemHandler { }

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}
}
