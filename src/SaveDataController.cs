/*
 * Saves player data on an unscaled-time interval: ResetTimer sets the deadline, Update saves once
 * it passes, and the timer restarts when StaticData raises EndSavePD.
 */
using UnityEngine;
using System;

public class SaveDataController : MonoSingleton<SaveDataController>
{
	[SerializeField]
	private float timeChangeData = 10f;
	[NonSerialized]
	private bool isChange;
	private float tempTime;
	private static bool stop;
	public static bool Stop { get { return stop; } set { stop = value; } }

	protected override void Validate()
	{
		if(timeChangeData < 0)
		{
			timeChangeData = 10f;
		}
	}

	private void Start()
	{
		SaveDataController.ResetTimer();
	}

	public static void ResetTimer()
	{
		if(MonoSingleton<SaveDataController>.Can)
		{
			I.tempTime = Time.unscaledTime + I.timeChangeData;
		}
	}

	public static void SaveData()
	{
		// While Stop is set, no save happens and the deadline stays in the past, so Update retries
		// every frame.
		if(stop)
		{
			return;
		}
		StaticData.SavePlayerData();
	}

	private void OnEnable()
	{
		StaticData.EndSavePD += ResetTimer;
	}

	private void OnDisable()
	{
		StaticData.EndSavePD -= ResetTimer;
	}

	private void Update()
	{
		if(tempTime <= Time.unscaledTime)
		{
			SaveData();
		}
	}
}
