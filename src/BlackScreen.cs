/*
 * Fades a full-screen Image from transparent to opaque, from its starting color to transparent, or
 * in and then out, running at most one fade coroutine and firing a one-shot callback when it ends.
 * Every public call goes through PlayState, which first runs Default to snap any running fade to
 * its end state and fire its pending callback, then stores the new state and callback. The field
 * state holds 1 while showing (ends opaque and enabled) and 2 while hiding (ends transparent and
 * disabled). A time of zero or less skips the coroutine and applies that end state at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BlackScreen : MonoSingleton<BlackScreen>
{
	[SerializeField]
	private Image Image;

	private System.Action m_CallBack;

	private Color defColor;

	private float _time;

	private Coroutine current;

	private int state;

	private bool m_Unscale;

	/// <summary>
	/// One cached WaitForEndOfFrame is reused by every loop, so each step of a fade runs once per
	/// frame.
	/// </summary>
	private YieldInstruction yi2 = new WaitForEndOfFrame();

	protected override void OnAwake()
	{
		// The Inspector color supplies the RGB of every fade and the starting alpha of a hide.
		defColor = Image.color;
		Image.enabled = false;
	}

	private void OnBegin()
	{
	}

	private void OnEnd()
	{
	}

	private float DeltaTime
	{
		get
		{
			if (!m_Unscale)
			{
				return TimeManager.TimeDeltaTime;
			}
			return TimeManager.UnscaledDeltaTime;
		}
	}

	private IEnumerator SetBlackScreen()
	{
		OnBegin();
		Image.enabled = true;
		Color alpha = defColor;
		alpha.a = 0f;
		Image.color = alpha;
		Image.enabled = true;
		// Alpha rises by step times the frame delta, so with _time 0.5 the step is 2 and the fade
		// takes half a second; any overshoot above 1 is reset by Default through EndShow.
		float step = 1f / _time;
		while (alpha.a < 1f)
		{
			alpha.a += step * DeltaTime;
			Image.color = alpha;
			yield return yi2;
		}
		Default();
	}

	private IEnumerator UnSetBlackScreen()
	{
		OnBegin();
		Image.enabled = true;
		Color alpha = defColor;
		Image.color = alpha;
		float step = 1f / _time;
		while (alpha.a > 0f)
		{
			alpha.a -= step * DeltaTime;
			Image.color = alpha;
			yield return yi2;
		}
		Default();
	}

	private IEnumerator ShowAndHideBlackScreen()
	{
		OnBegin();
		Color alpha = defColor;
		alpha.a = 0f;
		Image.color = alpha;
		Image.enabled = true;
		float partTime = _time * 0.5f;
		float step = 1f / partTime;
		while (alpha.a < 1f)
		{
			alpha.a += step * DeltaTime;
			Image.color = alpha;
			yield return yi2;
		}
		alpha.a = 1f;
		Image.color = alpha;
		// Switching to state 2 at the midpoint makes an interruption in the second half snap to
		// hidden rather than shown.
		state = 2;
		while (alpha.a > 0f)
		{
			alpha.a -= step * DeltaTime;
			Image.color = alpha;
			yield return yi2;
		}
		Default();
	}

	private void SetAlpha(float value)
	{
		Color color = defColor;
		color.a = value;
		Image.color = color;
	}

	private void EndShow()
	{
		SetAlpha(1f);
	}

	private void EndHide()
	{
		SetAlpha(0f);
	}

	private void SetEnd()
	{
		if (current != null)
		{
			StopCoroutine(current);
			current = null;
		}
		Image.enabled = state == 1;
		if (state == 1)
		{
			EndShow();
			OnEnd();
		}
		else if (state == 2)
		{
			EndHide();
		}
	}

	private void Default()
	{
		SetEnd();
		state = 0;
		CallAction();
	}

	private void CallAction()
	{
		if (m_CallBack != null)
		{
			// The field is cleared before the call, so a callback that starts another fade keeps
			// its own new callback and the old one is not fired twice.
			System.Action callBack = m_CallBack;
			m_CallBack = null;
			callBack();
		}
	}

	private void PlayState(int newState, float time, IEnumerator cor, System.Action act, bool unscale)
	{
		Default();
		m_Unscale = unscale;
		state = newState;
		m_CallBack = act;
		if (time > 0f)
		{
			_time = time;
			current = StartCoroutine(cor);
		}
		else
		{
			Default();
		}
	}

	public void Show(float time = -1f, System.Action action = null, bool unscale = true)
	{
		PlayState(1, time, SetBlackScreen(), action, unscale);
	}

	public void Hide(float time = -1f, System.Action action = null, bool unscale = true)
	{
		PlayState(2, time, UnSetBlackScreen(), action, unscale);
	}

	public void ShowAndHide(float time, System.Action action = null, bool unscale = true)
	{
		// With a time of zero or less, state 2 is chosen so the screen is hidden at once.
		PlayState(time > 0f ? 1 : 2, time, ShowAndHideBlackScreen(), action, unscale);
	}

	public static void StaticShow(float time = -1f, System.Action action = null, bool unscale = true)
	{
		if (MonoSingleton<BlackScreen>.Can)
		{
			m_I.Show(time, action, unscale);
		}
	}

	public static void StaticHide(float time = -1f, System.Action action = null, bool unscale = true)
	{
		if (MonoSingleton<BlackScreen>.Can)
		{
			m_I.Hide(time, action, unscale);
		}
	}

	public static void StaticShowAndHide(float time = -1f, System.Action action = null, bool unscale = true)
	{
		if (MonoSingleton<BlackScreen>.Can)
		{
			m_I.ShowAndHide(time, action, unscale);
		}
	}
}
