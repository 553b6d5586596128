/*
 * Tracks one pointer press on a UI element and, while dragging, reports the press position and the
 * current pointer position through SlideEvent. The state moves from None or Stop to Start on press
 * and back to Stop on release, and drags count only in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using System;

public class UISlide : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
	public class SlideArgs
	{
		public Vector2 startPos;
		public Vector2 lastPos;
		public int state;
	}

	public event Action Slide;
	public event Action<Vector2, Vector2> SlideEvent;

	enum TypeSlide
	{
		SM,
		Pixel
	}

	enum TypeCheckSlide
	{
		Both,
		X,
		Y
	}

	enum TypeCheckDirectionSlide
	{
		None,
		Positive,
		Negative,
		Null
	}

	public enum State
	{
		None,
		Stop,
		Start,
		Slide
	}

	[SerializeField]
	private TypeSlide m_Type;
	[SerializeField]
	private TypeCheckSlide m_TypeCheck;

	[SerializeField]
	private TypeCheckDirectionSlide m_DirectionForX;
	[SerializeField]
	private TypeCheckDirectionSlide m_DirectionForY;

	[Tooltip("Размер слайда в пикселях")]
	[SerializeField]
	private float m_DistanceToSlideInPixel = 50f;
	[Tooltip("Размер слайда в сантиметрах")]
	[SerializeField]
	private float m_DistanceToSlideInSm = 1f;

	Vector2 startPos;
	Vector2 lastPos;

	State state;

	float dpi = -1;

	void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
	{
		// A second press during a drag is ignored until release.
		if (state == State.None || state == State.Stop)
		{
			startPos = eventData.pressPosition;
			state = State.Start;
		}
	}

	void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
	{
		if (state != State.Stop && state != State.None) {
			// Release stores the press position again, and lastPos keeps the last drag position.
			startPos = eventData.pressPosition;
			state = State.Stop;
		}
	}

	void IDragHandler.OnDrag(PointerEventData eventData)
	{
		if (state == State.Start)
		{
			lastPos = eventData.position;

			if(SlideEvent != null)
			{
				SlideEvent(startPos, lastPos);
			}
		}
	}

	void SetDefault()
	{
		// Disabling or losing focus ends the gesture, so a release missed meanwhile does not leave
		// the slide in Start.
		state = State.Stop;
		startPos = lastPos = Vector2.zero;
	}

	void OnDisable()
	{
		SetDefault();
	}

	void OnApplicationFocus(bool focus)
	{
		if (!focus)
		{
			SetDefault();
		}
	}
}
