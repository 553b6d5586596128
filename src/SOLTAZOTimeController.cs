/*
 * Runs one countdown at a time as a coroutine. It reports the remaining TimeSpan through
 * TimedEvent about once a second and raises TimerEnd when the countdown runs out or is replaced.
 * TimeToString formats a span as minutes and seconds.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

public class SOLTAZOTimeController : MonoBehaviour {
	public static SOLTAZOTimeController I;
	public event UnityAction<TimeSpan> TimedEvent;
	public event UnityAction TimerEnd;
	static StringBuilder sb;
	Coroutine activeTimer;
	YieldInstruction sec;
	TimeSpan tsSec = new TimeSpan(minutes: 0, hours: 0, seconds: 1);
	public bool Stop = false;
	TimeSpan ts;

	/// <summary>
	/// Reuses the static StringBuilder created in Awake, so it must not run before Awake. Only the
	/// Minutes and Seconds components appear, so 1 h 5 min 7 s gives "05:07".
	/// </summary>
	public static string TimeToString(TimeSpan sp) {
		if (sp.Minutes > 0)
			if (sp.Minutes > 9)
				sb.Append(sp.Minutes);
			else
				sb.Append("0").Append(sp.Minutes);
		else
			sb.Append("00");
		sb.Append(":");
		if (sp.Seconds > 0)
			if (sp.Seconds > 9)
				sb.Append(sp.Seconds);
			else
				sb.Append("0").Append(sp.Seconds);
		else
			sb.Append("00");

		string rez = sb.ToString();
		sb.Remove(startIndex: 0, length: sb.Length);
		return rez;
	}
	void Awake() {
		sb = new StringBuilder();
		I = this;
		sec = new WaitForSeconds(1);
	}
	/// <summary>
	/// Stopping the previous timer first raises TimerEnd, so listeners of the old countdown
	/// unsubscribe before the new one begins.
	/// </summary>
	public void ActivateTimer(TimeSpan newTs, bool realtime) {
		DeactivateTimer();
		ts = newTs;

		activeTimer = realtime ? StartCoroutine(TimePaceRealTime()) : StartCoroutine(TimePace());
	}
	public void AddTimeToTimer(TimeSpan newTs) {
		ts += newTs;
	}
	public void DeactivateTimer() {
		if (TimerEnd != null)
			TimerEnd();
		if (activeTimer != null)
			StopCoroutine(activeTimer);
	}

	private System.Collections.IEnumerator TimePace() {
		while (ts.TotalSeconds > 0) {
			yield return sec;
			if (!Stop) {
				ts -= tsSec;
				if (TimedEvent != null)
					TimedEvent(ts);
			}
		}

		DeactivateTimer();
	}

	/// <summary>
	/// Subtracts the real time actually measured over each roughly one-second wait, so frame gaps
	/// do not make the display drift. Stop pauses the subtraction but not the loop.
	/// </summary>
	private System.Collections.IEnumerator TimePaceRealTime() {
		while (ts.TotalSeconds > 0) {
			float start = Time.realtimeSinceStartup;
			YieldInstruction yi = new WaitForEndOfFrame();
			float timerS = 1;
			while (timerS > 0) {
				yield return yi;
				timerS -= Time.unscaledDeltaTime;
			}

			if (!Stop) {
				ts -= TimeSpan.FromSeconds(Time.realtimeSinceStartup - start);
				if (TimedEvent != null)
					TimedEvent(ts);
			}
		}

		DeactivateTimer();
	}
}
