/*
 * Keeps AudioController and the saved player data in step. Volumes go from player data into the
 * controller on enable, on start and after the data finishes loading. They go back into player
 * data whenever the controller raises Change. Update drives the controller's per-frame work with
 * scaled and unscaled delta time.
 */
using UnityEngine;

[RequireComponent(typeof(AudioController))]
public class AudioSettings : MonoBehaviour
{
	private void Start()
	{
		AudioController.Pause(GameController.Paused);
		AudioController.SetVolume(StaticData.PD.Music, StaticData.PD.Sound);
	}
	
	private void Update()
	{
		AudioController.ManualUpdate(TimeManager.TimeDeltaTime, TimeManager.UnscaledDeltaTime);
	}

	private void OnEnable()
	{
		StaticData.EndLoadPD += OnEndLoad;
		AudioController.Change += OnChangeAudio;

		AudioController.SetVolume(StaticData.PD.Music, StaticData.PD.Sound);
	}
	
	/// <summary>
	/// Unsubscribing here means a disabled component neither receives loaded volumes nor writes
	/// changes back.
	/// </summary>
	private void OnDisable()
	{
		StaticData.EndLoadPD -= OnEndLoad;
		AudioController.Change -= OnChangeAudio;
	}

	private void OnEndLoad()
	{
		AudioController.SetVolume(StaticData.PD.Music, StaticData.PD.Sound);
	}

	private void OnChangeAudio()
	{
		StaticData.PD.Sound = AudioController.SoundVolume;
		StaticData.PD.Music = AudioController.MusicVolume;
	}
}
