/*
 * Keeps a queue of Caller objects and rings the player through one of two UIs, one caller at a
 * time. AddCallerToList filters and appends callers. When the phone is idle, it also sets State to
 * Wait, whose setter runs RestartQueue: that picks the first non-null caller and starts a timer
 * coroutine, which waits curYI and then calls CallToMobile. CallToMobile either shows the name on
 * MobilePhoneUI or, for type 0, rings and after two seconds rejects through OnReject and opens
 * NewUI. Answering removes the caller and starts it, while rejecting cancels it, rotates it to the
 * back and rings again after 30 seconds; writes to the lowercase state field skip the setter's
 * side effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MobilePhoneControl : MonoBehaviour
{
	/// <summary>
	/// Singleton instance; Awake keeps the first controller and removes later ones.
	/// </summary>
	public static MobilePhoneControl I;

	[SerializeField]
	private MobilePhoneUI UI;
	[SerializeField]
	private PrilaVan.UIPanelNewMobile NewUI;
	private AudioSource PhoneAudioSource;

	public enum MobileState
	{
		Disable,
		Empty,
		Busy,
		Wait,
		InMission
	}

	private List<Caller> CallersList;
	private Caller currentCaller;
	private Coroutine BetweenCallsCoroutine;
	private Coroutine MoscowCallingCoroutine;
	private MobileState state;

	/// <summary>
	/// Delay used by the next PauseBetweenCalls, set by AddCallerToList and OnReject; a null value
	/// makes the coroutine wait a single frame.
	/// </summary>
	private YieldInstruction curYI;
	private YieldInstruction yiCalling = new WaitForSeconds(2);
	private YieldInstruction yiRestart = new WaitForSeconds(30);
	private YieldInstruction yiAdd = new WaitForSeconds(10);

	public static event System.Action AnswerToCallEvent;
	public static event System.Action RejectCallEvent;

	void Awake()
	{
		if (I != null)
		{
			// Destroys only this component, not its GameObject.
			Destroy(this);
			return;
		}
		I = this;

		CallersList = new List<Caller>();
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
			// With no AudioSource on this object, a free source is borrowed and attached at this
			// transform's origin.
			AudioController.RegisterFreeSource(out PhoneAudioSource, false);
			if (PhoneAudioSource != null)
			{
				PhoneAudioSource.transform.SetParent(transform);
				PhoneAudioSource.transform.localPosition = Vector3.zero;
			}
		}

		GlobalEventInGame.PlayerIsDeathEmpty += PlayerDeath;
		GlobalEventInGame.PlayerRespawn += PlayerRespawn;
	}

	void OnEnable()
	{
		// A second controller, destroyed in Awake, takes no part.
		if (I != this) return;
		if (UI != null) {
			UI.Reject += OnReject;
			UI.Answer += OnAnswer;
		}

		if (NewUI != null) {
			NewUI.Answer += OnAnswer;
		}

		State = MobileState.Wait;
	}

	void OnDisable()
	{
		if (UI != null) {
			UI.Reject -= OnReject;
			UI.Answer -= OnAnswer;
		}

		if (NewUI != null) {
			NewUI.Answer -= OnAnswer;
		}

		State = MobileState.Busy;
	}

	void OnDestroy()
	{
		if (I != this) return;
		if (PhoneAudioSource != null)
		{
			AudioController.UnRegisterSource(PhoneAudioSource);
		}

		State = MobileState.Disable;

		// Static events outlive the instance, so they are cleared here to leave no subscribers for
		// a later controller.
		AnswerToCallEvent = null;
		RejectCallEvent = null;

		GlobalEventInGame.PlayerIsDeathEmpty -= PlayerDeath;
		GlobalEventInGame.PlayerRespawn -= PlayerRespawn;
	}

	public MobileState State
	{
		get
		{
			return state;
		}
		set
		{
			// Disable and Empty stop the timers and ringing and drop all callers, Wait restarts
			// the queue, and Busy and InMission only store the value.
			state = value;
			switch(state)
			{
			case MobileState.Disable:
			case MobileState.Empty:

				if (BetweenCallsCoroutine != null)
				{
					StopCoroutine(BetweenCallsCoroutine);
				}
				StopMoscowCalling();
				Audio(false);
				ClearCallers();

				break;
			case MobileState.Wait:

				RestartQueue();

				break;
			}
		}
	}

	void RestartQueue()
	{
		Audio(false);
		StopMoscowCalling();
		if (CallersList.Count <= 0)
		{
			state = MobileState.Empty;
			return;
		}

		currentCaller = null;

		// Leading null entries are removed so the first real caller becomes current; if all were
		// null the list ends empty and the state falls back to Empty.
		while (CallersList.Count > 0)
		{
			currentCaller = CallersList[0];
			if (currentCaller == null) {
				CallersList.RemoveAt(0);
			}
			else {
				break;
			}
		}

		if (currentCaller != null) {
			ResetTimer();
		}
		else {
			state = MobileState.Empty;
		}
	}

	void ClearCallers()
	{
		currentCaller = null;
		CallersList.Clear();
	}

	#region UI BUTTONS
	void OnAnswer()
	{
		if (currentCaller == null)
			return;

		int id = CallersList.IndexOf(currentCaller);
		if (id != -1) {
			CallersList.RemoveAt(id);
		}

		// Set through the field so the setter does not restart the queue while the mission runs.
		state = MobileState.InMission;
		currentCaller.Start();

		if (AnswerToCallEvent != null)
		{
			AnswerToCallEvent();
		}
	}

	void OnReject()
	{
		if (currentCaller == null)
			return;
		
		currentCaller.Cancel();
		Next();
		// After a rejection, the next ring, of whichever caller is now first, waits 30 seconds.
		curYI = yiRestart;
		RestartQueue();
	}

	void Next()
	{
		// Moves the current caller to the back when others wait: [A, B, C] with A current becomes
		// [B, C, A], while a lone caller stays put and rings again.
		if (CallersList.Count > 1)
		{
			int id = CallersList.IndexOf(currentCaller);
			if(id != -1)
			{
				CallersList.RemoveAt(id);
			}
			CallersList.Add(currentCaller);
		}
	}

	/// <summary>
	/// Перезапуск таймера
	/// </summary>
	void ResetTimer()
	{
		if (BetweenCallsCoroutine != null)
		{
			StopCoroutine(BetweenCallsCoroutine);
		}

		// Only one timer runs; a new one replaces any pending one.
		BetweenCallsCoroutine = StartCoroutine(PauseBetweenCalls());
	}

	#endregion

	void StopMoscowCalling()
	{
		if (MoscowCallingCoroutine != null)
		{
			StopCoroutine(MoscowCallingCoroutine);
			MoscowCallingCoroutine = null;
		}
	}

	void CallToMobile()
	{
		// While Busy the ring is postponed by another curYI wait instead of dropped.
		if (state == MobileState.Busy)
		{
			ResetTimer();
			return;
		}

		if (currentCaller == null)
		{
			State = MobileState.Wait;
			return;
		}
			
		if (state == MobileState.Wait)
		{
			int type = currentCaller.TypeCall;
			switch (type)
			{
				case 0://skype
				if(NewUI != null)
				{
					Audio(true);
					StopMoscowCalling();
					MoscowCallingCoroutine = StartCoroutine(MoscowCalling());
				}
				break;
				case 1://phone
				if (UI != null)
				{
					UI.Set(currentCaller.NpcName);
				}
				break;
			}
		}
	}

	IEnumerator MoscowCalling()
	{
		yield return yiCalling;
		Audio(false);
		OnReject();
		NewUI.SetCaller(currentCaller.NpcName);
		NewUI.Active(true);
	}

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
			// Stop is skipped only when the source is idle and AudioController.IsPause is true.
			if(PhoneAudioSource.isPlaying || !AudioController.IsPause)
				PhoneAudioSource.Stop();
		}
	}

	IEnumerator PauseBetweenCalls()
	{
		yield return curYI;
		CallToMobile();
	}

	bool FindCallerName(string name)
	{
		for (int i = CallersList.Count - 1; i >= 0; --i)
		{
			if (CallersList[i].NpcName == name)
				return true;
		}
		return false;
	}

	bool CheckTypeCall(int type)
	{
		return type == 0/*skype*/ || type == 1 /*phone*/;
	}

	void PlayerDeath()
	{
		OnReject();
		// With a mission active the phone stays in InMission without restarting the queue.
		if (MonoSingleton<MiniKostilMissionController>.I.HaveMission)
			state = MobileState.InMission;
		else State = MobileState.Wait;
	}

	void PlayerRespawn()
	{
		// Sets the field directly, so no timer is started here.
		state = MobileState.Wait;
	}

	#region GET INSTS
	public bool Busy
	{
		get {
			// Disable counts as Busy, so in either state AddCallerToList queues callers but does
			// not start ringing.
			return state == MobileState.Busy || state == MobileState.Disable;
		}
	}
	#endregion

	public void AddCallerToList(Caller caller, float timer = -1)
	{
		// Null callers, names already queued and call types other than 0 and 1 are ignored.
		if (caller == null || FindCallerName(caller.NpcName) || !CheckTypeCall(caller.TypeCall))
			return;
		
		CallersList.Add(caller);

		if (Busy) {
			return;
		}

		// Ringing starts only when the queue was idle or this caller is the only one, and not
		// during a mission; a negative timer uses the 10 second default.
		if (state == MobileState.Empty || CallersList.Count == 1) {
			if (!MonoSingleton<MiniKostilMissionController>.I.HaveMission) {
				curYI = timer < 0 ? yiAdd : new WaitForSeconds(timer);
				State = MobileState.Wait;
			}
		}
	}
}
