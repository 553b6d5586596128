/*
 * Runs one of several interface animations, picked by TA, on the Target image or across ListImage.
 * PlayAnim first calls StopAnim, then starts the matching coroutine and sets IsPlaying. StopAnim
 * halts every coroutine on this component and, for some types, puts back a default sprite, colour,
 * enabled state or scale. When PlayOnEnable is set, OnEnable and OnDisable tie playback to the
 * object's active state. The coroutines share the two wait fields, and when RandomSpeed is on they
 * replace those waits each cycle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AnimationsInCanvas : MonoBehaviour
{
	public enum TypeAnimation
	{
		No = 0,
		SwipeImage,
		SwipeImageWithDisable,
		FlashColor,
		SequentialEnableImage,
		SequentialFlashColorSomeImage,
		UniqueAnim1,
		ShrinkEnlarge,
		FlashAlpha,
		FlashAlphaPingPong,
	}
	[Header("AnimationsInCanvas objects:")]
	public Image Target;
	public Sprite[] ListSpriteSwipeImage;
	public Image[] ListImage;
	public float[] PosForUniqueAnim1;

	/// <summary>
	/// Chooses the coroutine PlayAnim starts. No and SwipeImageWithDisable start nothing, but they
	/// still set IsPlaying.
	/// </summary>
	public TypeAnimation TA;

	public float SpeedPlayAnim;	//скорость анимации
	public float SpeedBetweenAnim;	//скорость между анимациями
	public bool Loop = true;	//зациклена
	public bool RandomSpeed;	//скорость каждый раз рандом в диапазе min-max
	public float MinSpeedPlayAnim;
	public float MaxSpeedPlayAnim;
	public float MinSpeedBetweenAnim;
	public float MaxSpeedBetweenAnim;

	public Color BeginColor, EndColor;

	public bool CircleAnim = false;	//будет ли мерцать цикл образно
	public bool DefaultOnStop = true;  //image будет возвращен по default при Stop

	/// <summary>
	/// These waits are reused from one step to the next. When one is null, yielding it waits a
	/// single frame.
	/// </summary>
	protected YieldInstruction m_YI_SpeedPlayAnim;
	protected YieldInstruction m_YI_SpeedBetweenAnim;
	/// <summary>
	/// Guards StopAnim, so its reset to defaults only runs after a PlayAnim.
	/// </summary>
	protected bool IsPlaying = false;

	protected YieldInstruction YI_SpeedPlayAnim
	{
		get{ return m_YI_SpeedPlayAnim; }
		set{ m_YI_SpeedPlayAnim = value; }
	}
	protected YieldInstruction YI_SpeedBetweenAnim
	{
		get{ return m_YI_SpeedBetweenAnim; }
		set{ m_YI_SpeedBetweenAnim = value; }
	}

	#region New parameters
	[Header("New parameters:")]
	public bool PlayOnEnable = false;
	/// <summary>
	/// Each PlayAnim turns PlayOnEnable on and each effective StopAnim turns it off, so only an
	/// animation started by a call resumes when the object is enabled again.
	/// </summary>
	public bool PlayOnEnableOnlyCallAnim = false;
	Vector3 startScale;
	public float flArg1;     //у ShrinkEnlarge:  scale min
	public float flArg2;     //у ShrinkEnlarge:  scale max
	Transform selfTrans;
	#endregion

	protected void Awake()
	{
		selfTrans = transform;

		// Only SwipeImage falls back to an Image on the same object. Without one, the component
		// destroys itself.
		if(TA == TypeAnimation.SwipeImage)
		{
			if(Target == null)
				Target = GetComponent<Image>();
			if(Target == null)
				Destroy(this);
		}
	}

	protected void OnEnable()
	{
		// Unity stops coroutines when the object is deactivated, so OnDisable clears IsPlaying to
		// let this restart cleanly.
		if(PlayOnEnable)
		{
			if(!IsPlaying)
				PlayAnim();
			else
			{
				StopAnim();
				PlayAnim();
			}
		}
	}
	protected void OnDisable()
	{
		if(IsPlaying)	{ StopAnim(); if(PlayOnEnableOnlyCallAnim)	PlayOnEnable = true; }
	}

	public void PlayAnim()
	{
		if(PlayOnEnableOnlyCallAnim)	PlayOnEnable = true;

		// A coroutine cannot start on an inactive or disabled component, so only the PlayOnEnable
		// flag above takes effect here. OnEnable starts the animation later if that flag is set.
		if(!isActiveAndEnabled)
			return;

		// Restores defaults and ends any running coroutine, so two animations never drive the same
		// image.
		StopAnim();
		
		switch(TA)
		{
		case TypeAnimation.SwipeImage:
			StartCoroutine(AnimSwipeImage());
			break;

		case TypeAnimation.SequentialEnableImage:
			StartCoroutine(AnimSequentialEnableImage());
			break;

		case TypeAnimation.FlashColor:
			StartCoroutine(AnimImageFlashColor());
			break;

		case TypeAnimation.SequentialFlashColorSomeImage:
			StartCoroutine(SequentialFlashColorSomeImage());
			break;

		case TypeAnimation.UniqueAnim1:
			StartCoroutine(UniqueAnim1());
			break;

		case TypeAnimation.ShrinkEnlarge:
			StartCoroutine(ShrinkEnlarge());
			break;

		case TypeAnimation.FlashAlpha:
			StartCoroutine(FlashAlpha());
			break;

		case TypeAnimation.FlashAlphaPingPong:
			StartCoroutine(FlashAlphaPingPong());
			break;
		}
		IsPlaying = true;
	}
	
	public void StopAnim()
	{
		if(!IsPlaying)	return;
		

		if(PlayOnEnableOnlyCallAnim)	PlayOnEnable = false;

		// Stops every coroutine on this MonoBehaviour, including any started by subclasses.
		StopAllCoroutines();
		
		switch(TA)
		{
		case TypeAnimation.SwipeImage:
			// The first sprite, image or colour counts as the rest state. ShrinkEnlarge resets its
			// scale whatever DefaultOnStop says. UniqueAnim1 and the alpha types keep their last
			// frame.
			if(DefaultOnStop)	Target.sprite = ListSpriteSwipeImage [0];
			break;
			
		case TypeAnimation.SequentialEnableImage:
			if(DefaultOnStop)
			{
				ListImage [0].enabled = true;
				for(int i=1; i<ListImage.Length; i++)
					ListImage [i].enabled = false;
			}
			break;

		case TypeAnimation.FlashColor:
			if(DefaultOnStop)	Target.color = BeginColor;
			break;

		case TypeAnimation.SequentialFlashColorSomeImage:
			if(DefaultOnStop)	ListImage [0].color = BeginColor;
			break;

		case TypeAnimation.UniqueAnim1:
			break;

		case TypeAnimation.ShrinkEnlarge:
			selfTrans.localScale = startScale;
			break;

		case TypeAnimation.FlashAlpha:
			break;

		case TypeAnimation.FlashAlphaPingPong:
			break;
		}

		IsPlaying = false;
	}

#region Animators
	/// <summary>
	/// Shows sprite 0 for the between-wait, then each later sprite for one play-wait. With three
	/// sprites a cycle is 0, wait B, 1, wait P, 2, wait P, and it returns to 0 while Loop is on.
	/// </summary>
	protected virtual IEnumerator AnimSwipeImage() // 1
	{
		do
		{
			// An empty list ends the coroutine at once, even when Loop is on.
			if(ListSpriteSwipeImage.Length == 0)	break;

			// New random waits are drawn once per cycle, so every step in a cycle uses the same
			// timings.
			if(RandomSpeed)	
			{
				YI_SpeedBetweenAnim 	= new WaitForSeconds(UnityEngine.Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim));
				YI_SpeedPlayAnim 		= new WaitForSeconds(UnityEngine.Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim));
			}

			Target.sprite = ListSpriteSwipeImage [0];

			yield return YI_SpeedBetweenAnim;

			for(int i=1; i<ListSpriteSwipeImage.Length; ) 
			{
				Target.sprite = ListSpriteSwipeImage [i];
				yield return YI_SpeedPlayAnim;
				i++;
			}
		} while(Loop);
	}
	
	/// <summary>
	/// Moves a highlight along the images: the current image gets BeginColor and the one it left
	/// gets EndColor. Without CircleAnim the highlight runs back down, so with four images it goes
	/// 0,1,2,3 and then 2,1. With CircleAnim the last image is dimmed and the next cycle starts
	/// again at 0.
	/// </summary>
	protected virtual IEnumerator SequentialFlashColorSomeImage() // 5
	{
		do
		{
			if(ListImage.Length == 0)	break;
			
			if(RandomSpeed)	
			{
				YI_SpeedBetweenAnim 	= new WaitForSeconds(UnityEngine.Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim));
				YI_SpeedPlayAnim 		= new WaitForSeconds(UnityEngine.Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim));
			}
			
			ListImage [0].color = BeginColor;
			
			yield return YI_SpeedBetweenAnim;
			
			for(int i=1; i<ListImage.Length; ) 
			{
				ListImage [i-1].color = EndColor;
				ListImage [i].color = BeginColor;
				yield return YI_SpeedPlayAnim;
				i++;
			}

			if(!CircleAnim)
			{
				for(int i = ListImage.Length - 2; i > 0; ) 
				{
					ListImage [i+1].color = EndColor;
					ListImage [i].color = BeginColor;
					yield return YI_SpeedPlayAnim;
					i--;
				}
			}
			else
			{
				ListImage [ListImage.Length - 1].color = EndColor;
			}
		} while(Loop);
	}

	/// <summary>
	/// Moves Target on a circle of radius 44 around its parent's origin and keeps its z. It steps 5
	/// degrees clockwise from 135 through one full turn, one step per play-wait. At 135, 45, -45
	/// and -135 degrees it lights the next image and dims the previous one, wrapping from the last
	/// image to the first.
	/// </summary>
	protected virtual IEnumerator UniqueAnim1() // 6
	{
		int iImage = 0;
		const float radius = 44f;
		RectTransform rt = Target.GetComponent<RectTransform> ();
		Vector3 tmpV3 = rt.localPosition;
		
		do
		{
			for (int degrees = 135; degrees > -225; degrees -= 5)
			{
				float rad = degrees * Mathf.Deg2Rad;
				tmpV3.x = radius * Mathf.Cos(rad);
				tmpV3.y = radius * Mathf.Sin(rad);

				if (degrees !=0 && degrees % 90 != 0 && degrees % 45 == 0)
				{
					if(iImage > 0)	ListImage [iImage-1].color = EndColor;
					else ListImage [ListImage.Length-1].color = EndColor;

					ListImage [iImage].color = BeginColor;
					iImage = (iImage+1) % ListImage.Length;
				}
				
				rt.localPosition = tmpV3;
				
				yield return YI_SpeedPlayAnim;
			}
		} while(Loop);
	}
	
	/// <summary>
	/// Ignores Loop and runs until stopped. Each cycle waits, shows EndColor for the play-wait,
	/// then sets BeginColor again.
	/// </summary>
	protected virtual IEnumerator AnimImageFlashColor() // 3
	{
		while(true)
		{
			if(RandomSpeed)	
			{
				YI_SpeedBetweenAnim 	= new WaitForSeconds(UnityEngine.Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim));
				YI_SpeedPlayAnim 		= new WaitForSeconds(UnityEngine.Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim));
			}
			
			yield return YI_SpeedBetweenAnim;
			
			Target.color = EndColor;
			
			yield return YI_SpeedPlayAnim;

			Target.color = BeginColor;
		}
	}
	
	/// <summary>
	/// Keeps image 0 shown. Each cycle hides the rest, waits, then shows them one by one, one
	/// play-wait apart. It ignores Loop.
	/// </summary>
	protected virtual IEnumerator AnimSequentialEnableImage() // 4
	{
		ListImage [0].enabled = true;
		while(true)
		{
			if(RandomSpeed)	
			{
				YI_SpeedBetweenAnim 	= new WaitForSeconds(UnityEngine.Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim));
				YI_SpeedPlayAnim 		= new WaitForSeconds(UnityEngine.Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim));
			}
			for(int i=1; i<ListImage.Length; ) 
			{
				ListImage [i].enabled = false;
				i++;
			}
			
			yield return YI_SpeedBetweenAnim;
			
			for(int i=1; i<ListImage.Length; ) 
			{
				ListImage [i].enabled = true;
				yield return YI_SpeedPlayAnim;
				i++;
			}
		}
	}
	
	/// <summary>
	/// Multiplies the starting scale by a factor that ping-pongs between flArg1 and flArg2 on real
	/// time since startup, so the speed fields have no effect here. With 0.8 and 1.2 the gap is
	/// 0.4, so the scale rises from 0.8 to 1.2 in 0.4 s and falls back again.
	/// </summary>
	IEnumerator ShrinkEnlarge()      // 7
	{
		// Out-of-range arguments are overwritten in the fields themselves, so later runs keep the
		// defaults.
		if(flArg1 <= 0f)
		    flArg1 = 0.8f;
		
		if(flArg2 <= flArg1)
			flArg2 = 1.2f;

		float TEMP = flArg2 - flArg1;
		startScale = selfTrans.localScale;

		while(Loop)
		{
			selfTrans.localScale = startScale * (flArg1 + Mathf.PingPong(UnityEngine.Time.realtimeSinceStartup, TEMP));
			yield return null;
		}
		
		// Reached only when Loop is false, in which case the loop body never runs.
		selfTrans.localScale = startScale;
	}

    /// <summary>
    /// Each cycle waits, jumps to EndColor at full alpha, then lowers alpha to EndColor's alpha at
    /// (1 - end alpha) * 2 / SpeedPlayAnim per unscaled second. The fade therefore takes
    /// SpeedPlayAnim / 2 seconds: with SpeedPlayAnim 1 and end alpha 0.5 the rate is 1 and the fade
    /// lasts 0.5 s.
    /// </summary>
    protected virtual IEnumerator FlashAlpha()	// 8 просвечивание
	{
		// Checks the speed for whichever mode is active, because the speed is used as a divisor
		// below.
		if(SpeedPlayAnim==0 && !RandomSpeed || (MinSpeedPlayAnim==0 && MaxSpeedPlayAnim==0) && RandomSpeed)
		{
			Debug.LogError(GetType() + " error: speed anim 0");
			yield break;
		}
		
		// Steps advance once per frame, and the fade amount is scaled by unscaled frame time so it
		// ignores the time scale.
		YI_SpeedPlayAnim = new WaitForEndOfFrame();
		
		do
		{
			if(RandomSpeed)
			{
				SpeedPlayAnim = UnityEngine.Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim);
				SpeedBetweenAnim = UnityEngine.Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim);
				YI_SpeedBetweenAnim = new WaitForSeconds(SpeedBetweenAnim);
			}

			if(SpeedPlayAnim == 0)
				continue;
			
			yield return YI_SpeedBetweenAnim;
			
			Color tmpC = EndColor;
			tmpC.a = 1;
			Target.color = tmpC;

			float dA = (1-EndColor.a) * 2 / SpeedPlayAnim;

			while(tmpC.a > EndColor.a)
			{
				tmpC.a -= dA * TimeManager.UnscaledDeltaTime;
				Target.color = tmpC;
				yield return YI_SpeedPlayAnim;
			}

			Target.color = EndColor;
		} while(Loop);
	}

    /// <summary>
    /// Each cycle lerps from BeginColor to EndColor and back at 2 / SpeedPlayAnim per unscaled
    /// second, so the round trip takes SpeedPlayAnim seconds. lerp is clamped at 1, where it turns
    /// around, and at 0, where the cycle ends.
    /// </summary>
    protected virtual IEnumerator FlashAlphaPingPong() // 9 мерцанние с затуханием бесконечно
	{
		if(SpeedPlayAnim==0 && !RandomSpeed || (MinSpeedPlayAnim==0 && MaxSpeedPlayAnim==0) && RandomSpeed)
		{
			Debug.LogError(GetType() + " error: speed anim 0");
			yield break;
		}

		YI_SpeedPlayAnim = new WaitForEndOfFrame();
		do
		{
			if(RandomSpeed)
			{
				SpeedPlayAnim = UnityEngine.Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim);
				SpeedBetweenAnim = UnityEngine.Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim);
				YI_SpeedBetweenAnim = new WaitForSeconds(SpeedBetweenAnim);
			}

			if(SpeedPlayAnim == 0)
				continue;

			yield return YI_SpeedBetweenAnim;

			float lerp = 0;
			float sign = 1f;
			float dA = 2 / SpeedPlayAnim;
			while(true)
			{
				lerp += TimeManager.UnscaledDeltaTime * dA * sign;
				if(lerp > 1)
				{
					sign = -1;
					lerp = 1;
				}
				if(lerp <0)
					lerp = 0;
				Target.color = Color.Lerp(BeginColor, EndColor, lerp);

				yield return YI_SpeedPlayAnim;
				// Checked after the yield, so the frame at BeginColor is drawn before the next
				// cycle's wait.
				if(lerp == 0)
					break;
			}
		} while(Loop);
	}
#endregion
	
}
