/*
 * Shows the phone panel with a caller's name and plays its ring. It raises Answer when button 0 is
 * released, or Reject after 15 seconds without an answer; MobilePhoneControl calls Set and listens
 * to both events.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MobilePhoneUI : MonoBehaviour
{
	[SerializeField]
	private GameObject MobilePhonePanel;
	[SerializeField]
	private Text CallerNameText;
	[SerializeField]
	private UIPointerDownUpElements Buttons;

	public event System.Action Answer;
	public event System.Action Reject;

	const string defaultName = "N/A";

	AudioSource PhoneAudioSource;

	YieldInstruction yi = new WaitForSeconds(15f);

	void Awake()
	{
		PhoneAudioSource = GetComponent<AudioSource>();
	}

	void Start()
	{
		if (PhoneAudioSource != null)
		{
			AudioController.RegisterSource(PhoneAudioSource, false);
		}
		else
		{
			AudioController.RegisterFreeSource(out PhoneAudioSource, false);
			if (PhoneAudioSource != null)
			{
				PhoneAudioSource.transform.SetParent(transform);
				PhoneAudioSource.transform.localPosition = Vector3.zero;
			}
		}
			
		Buttons.Callback += OnClickButtons;

		Activation(false);
	}

	void OnDestroy()
	{
		if(PhoneAudioSource != null)
		{
			AudioController.UnRegisterSource(PhoneAudioSource);
		}
	}

	#region PublicMethods
	/// <summary>
	/// Открывает телефон и выводит звонящего
	/// </summary>
	/// <param name="_name">Имя звонящего</param>
	public void Set(string _name)
	{
		// An inactive panel cannot be shown, so the call is rejected at once and the controller
		// moves on.
		if (!isActiveAndEnabled)
		{
			if (Reject != null) {
				Reject();
			}
			return;
		}

		// A null or empty name shows defaultName.
		CallerNameText.text = string.IsNullOrEmpty(_name) ? defaultName : _name;
		Activation(true);
	}
	#endregion

	#region UIBUTTONS
	void OnClickButtons(int id, bool state)
	{
		// Acts on release only; ids other than 0 are ignored.
		if (state)
			return;
		
		switch(id)
		{
		case 0:
			OnAnswer();
			break;
		}
	}

	void OnAnswer()
	{
		Activation(false);

		if (Answer != null)
			Answer();
	}

	void OnReject()
	{
		Activation(false);

		if (Reject != null)
			Reject();
	}
	#endregion

	void Audio(bool state)
	{
		if (PhoneAudioSource == null)
			return;

		if (state)
		{
			if (!PhoneAudioSource.isPlaying)
			{
				PhoneAudioSource.Play();
			}
		}
		else
		{
			if (PhoneAudioSource.isPlaying || !AudioController.IsPause)
				PhoneAudioSource.Stop();
		}
	}

	void Activation(bool state)
	{
		MobilePhonePanel.SetActive(state);
		Audio(state);
		// Cancels any pending auto-reject, so showing again restarts the 15 second wait and hiding
		// stops it.
		StopAllCoroutines();
		if (state)
		{
			StartCoroutine(WaitAutoReject());
		}
	}

	IEnumerator WaitAutoReject()
	{
		yield return yi;

		OnReject();
	}
}
