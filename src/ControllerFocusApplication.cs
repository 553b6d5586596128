/*
 * Pauses the game when the application loses focus or an advert begins, and resumes when focus
 * comes back, raising ChangeFocus with AdvertOption when an advert was involved and NothingOption
 * otherwise. The focus flag records that a pause is in effect, so a repeated loss or gain of focus
 * does nothing. While AdFocus is set, regaining focus is ignored until the advert reports Closed
 * and sets m_CallAdFocus, so play resumes only after the advert closes. The first instance is kept
 * in the static I, and later ones are destroyed.
 */
using System;
using Advertising;
using UnityEngine;

public class ControllerFocusApplication : MonoBehaviour
{
	public const int NothingOption = -1;

	public const int AdvertOption = 1;

	public const int OnClickOption = 2;

	private static ControllerFocusApplication I;

	private bool isLastPaused;

	private bool focus;

	private int m_JoystickState;

	private bool m_CallAdFocus;

	private bool AdFocus;

	private bool isEditor;

	private bool m_Init;

	public static event Action<FocusState, int> ChangeFocus;

	public static bool Can => I != null && I.gameObject != null;

	public static void CallChangeFocus(FocusState state, int options = -1)
	{
		if (ControllerFocusApplication.ChangeFocus != null)
		{
			ControllerFocusApplication.ChangeFocus(state, options);
		}
	}

	public static void Static_DeepPause()
	{
		if (Can)
		{
			I.DeepPause();
		}
	}

	public static void Static_UnDeepPause()
	{
		if (Can)
		{
			I.UnDeepPause();
		}
	}

	public static void Static_ManualFocus(bool state)
	{
		if (Can)
		{
			I.OnApplicationFocus(state);
		}
	}

	private void Awake()
	{
		if (I != null)
		{
			EditorDebugError.DublicateScript(GetType(), I.gameObject, base.gameObject, false);
			UnityEngine.Object.Destroy(this);
		}
		else
		{
			I = this;
		}
	}

	private void Start()
	{
		InitAdCernel.GetAdvertCernel.ChangeState += OnShowAd;
		m_Init = true;
	}

	private void OnDestroy()
	{
		if (I == this)
		{
			// Drops all ChangeFocus subscribers when the live instance goes away.
			ChangeFocus = null;
		}
	}

	private void OnEnable()
	{
		// OnEnable runs before Start, so subscribing here only after Start has run keeps the first
		// enable from subscribing twice.
		if (m_Init)
		{
			InitAdCernel.GetAdvertCernel.ChangeState += OnShowAd;
		}
	}

	private void OnDisable()
	{
		InitAdCernel.GetAdvertCernel.ChangeState -= OnShowAd;
	}

	private void OnApplicationFocus(bool focusStatus)
	{
		if (isEditor)
		{
			return;
		}
		if (!focusStatus)
		{
			if (!focus)
			{
				focus = true;
				// Example: an advert Begin sets AdFocus first, so this UnFocus call carries 1; a
				// focus regain during the advert returns early below, and the Closed event then
				// resumes with Focus and 1.
				int state = ((!AdFocus) ? (-1) : 1);
				DeepPause();
				CallChangeFocus(FocusState.UnFocus, state);
			}
		}
		else if (focus)
		{
			int state2 = ((!AdFocus) ? (-1) : 1);
			if (AdFocus)
			{
				if (m_CallAdFocus)
				{
					m_CallAdFocus = false;
					AdFocus = false;
				}
				else
				{
					return;
				}
			}
			focus = false;
			UnDeepPause();
			CallChangeFocus(FocusState.Focus, state2);
		}
	}

	private void OnShowAd(AdvertStateInfo stateInfo)
	{
		if (stateInfo.StateAdvert == StateAdvert.Begin)
		{
			AdFocus = true;
			OnApplicationFocus(false);
		}
		else if (stateInfo.StateAdvert == StateAdvert.Closed)
		{
			m_CallAdFocus = true;
			OnApplicationFocus(true);
		}
	}

	private void DeepPause()
	{
		GameController.Pause(true);
		AudioController.DeepPause(true);
		TimerController.I.DeepPauseTimers(true);
		// The bool cast is Unity's existence check, so a missing dialog viewer is skipped.
		if ((bool)DialogViewer.I)
		{
			DialogViewer.I.DeepPaused = true;
		}
	}

	private void UnDeepPause()
	{
		AudioController.DeepPause(false);
		TimerController.I.DeepPauseTimers(false);
		GameController.Pause(false);
		if ((bool)DialogViewer.I)
		{
			DialogViewer.I.DeepPaused = false;
		}
		if (isEditor)
		{
			focus = false;
			AdFocus = false;
			m_CallAdFocus = false;
		}
	}
}
