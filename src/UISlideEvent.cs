/*
 * Raises Slide once per press when a drag moves far enough in the configured direction. Each drag
 * in Start takes the offset from the press point. CheckDirection compares the sign of each checked
 * axis with the inspector settings. CheckDistance then compares the squared length with the
 * squared threshold in pixels or centimetres. A passing drag sets State.Slide, so further drags
 * are ignored until the pointer is released.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using System;

public class UISlideEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
	public event Action Slide;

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

	enum State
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
		if (state == State.None || state == State.Stop)
		{
			startPos = eventData.pressPosition;
			state = State.Start;
		}
	}

	void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
	{
		if (state != State.Stop && state != State.None) {
			startPos = eventData.pressPosition;
			state = State.Stop;
		}
	}

	void IDragHandler.OnDrag(PointerEventData eventData)
	{
		if (state == State.Start)
		{
			lastPos = eventData.position;
			CheckSlide();
		}
	}

	void SetDefault()
	{
		state = State.Stop;
		startPos = lastPos = Vector2.zero;
	}

	void OnDisable()
	{
		SetDefault();
	}

	void OnApplicationFocus(bool focus)
	{
		if(!focus)
		{
			// Unlike OnDisable, focus loss only resets the state to None and keeps the stored
			// positions.
			state = State.None;
		}
	}

	void CheckSlide()
	{
		bool directionState = CheckDirection(lastPos - startPos);
		if (directionState) {
			float sqrDist = 0;

			switch (m_TypeCheck) {
			case TypeCheckSlide.Both:
				// Squared distances avoid a square root, and the X and Y modes measure along that
				// axis only.
				sqrDist = (lastPos.x - startPos.x) * (lastPos.x - startPos.x) + (lastPos.y - startPos.y) * (lastPos.y - startPos.y);
				break;
			case TypeCheckSlide.X:
				sqrDist = (lastPos.x - startPos.x) * (lastPos.x - startPos.x);
				break;
			case TypeCheckSlide.Y:
				sqrDist = (lastPos.y - startPos.y) * (lastPos.y - startPos.y);
				break;
			}

			CheckDistance(sqrDist);
		}
	}

	TypeCheckDirectionSlide CalculateDirectionType(float dirAxis)
	{
		TypeCheckDirectionSlide type = TypeCheckDirectionSlide.Null; ;

		// Offsets within ±0.01 give Null; only Positive, Negative and Null are returned.
		bool pos = dirAxis > 0.01f;
		bool neg = dirAxis < -0.01f;

		if (pos || neg) {
			if (pos) {
				type = TypeCheckDirectionSlide.Positive;
			}
			else if (neg) {
				type = TypeCheckDirectionSlide.Negative;
			}
		}

		return type;
	}

	bool CheckDirection(Vector2 dir)
	{
		bool state = false;

		var xType = CalculateDirectionType(dir.x);
		var yType = CalculateDirectionType(dir.y);

		switch(m_TypeCheck)
		{
		case TypeCheckSlide.Both:
			// In Both mode each axis must match, e.g. X Positive with Y Null accepts only a
			// rightward drag whose vertical offset stays within 0.01.
			state = xType == m_DirectionForX && yType == m_DirectionForY;
			break;
		case TypeCheckSlide.X:
			state = xType == m_DirectionForX;
			break;
		case TypeCheckSlide.Y:
			state = yType == m_DirectionForY;
			break;
		}

		return state;
	}

	void CheckDistance(float sqrDist)
	{
		bool next = false;

		switch (m_Type)
		{
		case TypeSlide.Pixel:
			// Example: a 50 pixel threshold gives 2500, so an offset of (30, 40) with squared
			// length 2500 does not pass but (30, 41) does.
			next = sqrDist > m_DistanceToSlideInPixel * m_DistanceToSlideInPixel;
			break;
		case TypeSlide.SM:
			// Screen.dpi is read once and cached; a value below 1, as when it is unknown, becomes
			// 1.
			if (dpi < 1) {
				dpi = Screen.dpi;
				if (dpi < 1)
					dpi = 1;
			}

			// Squared centimetres per pixel: at 254 dpi a pixel is 0.01 cm, so 1 cm needs a
			// squared pixel distance above 10000.
			float dpr = 2.54f / dpi * (2.54f / dpi);

			next = sqrDist * dpr > m_DistanceToSlideInSm * m_DistanceToSlideInSm;
			break;
		}

		if(next) {
			state = State.Slide;
			if (Slide != null)
				Slide();
		}
	}
}
