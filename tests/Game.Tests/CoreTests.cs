/*
 * Drives the loaded game scene through its settings panel, autosave, quit, return to the menu,
 * focus changes, ad stages and black-screen fades, and checks the effects on statics, PlayerPrefs
 * and UI objects. Most tests start through StartGame, which plays the menu so the game scene loads
 * as it does in a normal run; the sensitivity test loads the game scene itself and then loads the
 * player data. Button clicks and minimap taps are made by calling the controls' pointer handlers
 * directly. Focus changes are sent as application messages through StandIn.Engine. The frame
 * counts treat 30 frames as one second.
 */
using System.Collections.Generic;
using System.Reflection;
using Advertising;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The game scene's core jobs: settings, autosave, pause on focus loss and ads, fade to black.</summary>
	public class CoreTests : GameTest
	{
		/// <summary>The start as the program runs it: the menu loads the player data, then the game scene.</summary>
		private static void StartGame()
		{
			// With Tutorial set to 1, the menu goes on to the game scene instead of the tutorial a
			// first run gets.
			PlayerPrefs.SetInt("Tutorial", 1);
			Load((int)Scenes.Menu);
			// Nine frames give the menu's staged load time to finish. The assert fails at once if
			// the game scene is not active yet.
			Frames(9);
			Assert.Equal(GameScenes.Game, SceneManager.GetActiveScene().buildIndex);
		}

		private static void Click(string name)
		{
			// GameObject.Find sees only active objects. A button that the switch has hidden
			// therefore gives a NullReferenceException here rather than a silent no-op.
			GameObject.Find(name).GetComponent<Button>().OnPointerClick(new PointerEventData());
		}

		/// <summary>The pause's tab panel by the minimap's button, then its settings by the settings button.</summary>
		private static void OpenSettings()
		{
			// The minimap's button is a press-and-release group, not a Button. A down and an up at
			// its first element's position open the pause's tab panel.
			var minimap = HudArea.GamePanel.UIMiniMap.Button;
			var data = new PointerEventData { position = minimap.GetButtonInfo(0).TriggerTarget.rectTransform.position };
			((IPointerDownHandler)minimap).OnPointerDown(data);
			((IPointerUpHandler)minimap).OnPointerUp(data);
			Click("SettingsButton");
			Frames(1);
		}

		private static bool Active(string name)
		{
			// Transform.Find also reaches inactive children, which is why the activeSelf of a
			// hidden switch button can be read here.
			var settings = Find<SettingsPanel>().transform;
			return settings.Find(name).gameObject.activeSelf;
		}

		[Fact]
		public void SoundAndMusicSwitchesReachAudioControllerAndAreSaved()
		{
			StartGame();
			OpenSettings();

			// Each On button turns its channel off, and the switch then shows the matching Off
			// button in its place.
			Click("SoundOnButton");
			Click("MusicOnButton");

			// Muting sound is also expected to silence the AudioListener. Music has its own
			// volume.
			Assert.Equal(0f, AudioController.SoundVolume);
			Assert.Equal(0f, AudioListener.volume);
			Assert.Equal(0f, AudioController.MusicVolume);
			Assert.True(Active("SoundOffButton") && !Active("SoundOnButton"));
			Assert.True(Active("MusicOffButton") && !Active("MusicOnButton"));
			// The switch states are read only after an explicit save. The off state is stored as
			// the string "0".
			StaticData.SavePlayerData();
			Assert.Equal("0", PlayerPrefs.GetString("Sound"));
			Assert.Equal("0", PlayerPrefs.GetString("Music"));

			// Turning sound back on restores both the live volume and the player data field to 1.
			Click("SoundOffButton");
			Assert.Equal(1f, AudioController.SoundVolume);
			Assert.Equal(1f, StaticData.PD.Sound);
		}

		[Fact]
		public void SavedVolumesAreSetAtTheStart()
		{
			// The key is set before StartGame so the menu's load of the player data reads it.
			// Music is left unset and comes up at full volume.
			PlayerPrefs.SetString("Sound", "0");
			StartGame();
			OpenSettings();

			Assert.Equal(0f, AudioController.SoundVolume);
			Assert.Equal(1f, AudioController.MusicVolume);
			Assert.True(Active("SoundOffButton") && !Active("SoundOnButton"));
		}

		[Fact]
		public void LookSensitivitySlidersAreSavedAndReadBack()
		{
			// The records Sensitivity adds are read by the start's load of the player data: here the
			// load follows the scene's Awake, as it follows the first scene's Sensitivity in a run.
			Load(GameScenes.Game);
			StaticData.LoadPlayerData();
			Frames(1);
			OpenSettings();
			var settings = Find<SettingsPanel>().transform;
			var look = settings.Find("LookSlider").GetComponent<Slider>();
			var attack = settings.Find("LookAttackSlider").GetComponent<Slider>();
			// 0.1 is the look slider's value when no setting is saved. The last argument compares
			// to four decimal places.
			Assert.Equal(0.1f, look.value, 4);

			// Setting value goes through the slider's Set, which invokes onValueChanged, so the
			// panel's listeners push the value into LookSensitivity. One slider feeds both axes of
			// its pair.
			look.value = 0.25f;
			attack.value = 0.15f;
			Assert.Equal(0.25f, LookSensitivity.LookX, 4);
			Assert.Equal(0.25f, LookSensitivity.LookY, 4);
			Assert.Equal(0.15f, LookSensitivity.LookAttackY, 4);
			StaticData.SavePlayerData();
			// The statics are overwritten with 0.05 so that the values asserted afterwards can
			// only have come from the saved records.
			LookSensitivity.SetLookInfo(0.05f, 0.05f);
			LookSensitivity.SetLookAttackInfo(0.05f, 0.05f);
			StaticData.LoadPlayerData();

			Assert.Equal(0.25f, LookSensitivity.LookX, 4);
			Assert.Equal(0.15f, LookSensitivity.LookAttackX, 4);
		}

		[Fact]
		public void PlayerDataIsSavedEveryTenSeconds()
		{
			StartGame();
			StaticData.PD.Money = 4321;

			// After 270 frames the money is not yet in the prefs. Thirty more frames, ten seconds
			// in all, bring the autosave.
			Frames(9 * 30);
			Assert.NotEqual("4321", PlayerPrefs.GetString("Money"));
			Frames(30);
			Assert.Equal("4321", PlayerPrefs.GetString("Money"));
		}

		[Fact]
		public void AnotherSaveRestartsTheAutosaveCountAndAPauseDoesNotStopIt()
		{
			StartGame();
			// off the road, where no car drops a run-over pedestrian's money at the player's feet
			PlayerArea.Player.transform.position = new Vector3(0f, 0f, -25f);
			// The manual save comes five seconds into the count. If it did not restart the count,
			// the autosave would fire five seconds into the nine-second wait below and break its
			// assert.
			Frames(5 * 30);
			SaveDataController.SaveData();
			StaticData.PD.Money = 4321;

			Frames(9 * 30);
			Assert.NotEqual("4321", PlayerPrefs.GetString("Money"));
			// The pause adds two seconds, eleven since the manual save, so the write seen here
			// shows the autosave count kept running while paused.
			GameController.Pause(true);
			Frames(2 * 30);
			Assert.Equal("4321", PlayerPrefs.GetString("Money"));
		}

		[Fact]
		public void PlayerDataIsSavedOnQuit()
		{
			StartGame();
			StaticData.PD.Money = 555;

			// No frame runs between Quit and the assert, so the save has to happen within the quit
			// handling itself.
			Application.Quit();

			Assert.Equal("555", PlayerPrefs.GetString("Money"));
		}

		[Fact]
		public void PlayerDataIsSavedOnGoingBackToTheMenu()
		{
			StartGame();
			StaticData.PD.Money = 777;

			// The money is already saved when OnMenu returns. The menu becomes the active scene
			// one frame later.
			Find<GameMenu>().OnMenu();

			Assert.Equal("777", PlayerPrefs.GetString("Money"));
			Frames(1);
			Assert.Equal((int)Scenes.Menu, SceneManager.GetActiveScene().buildIndex);
		}

		[Fact]
		public void LosingFocusPausesTheGameAndItsTimersUntilFocusReturns()
		{
			StartGame();
			var focus = new List<FocusState>();
			ControllerFocusApplication.ChangeFocus += (state, option) => focus.Add(state);
			bool fired = false;
			// This half-second timer must not fire during the 30 unfocused frames, but it must
			// fire within 30 frames of focus coming back.
			TimerController.StaticAddTimer(0.5f, () => fired = true, true);

			StandIn.Engine.SendApplicationMessage("OnApplicationFocus", false);
			Frames(30);

			Assert.True(GameController.Paused);
			Assert.Equal(0f, Time.timeScale);
			Assert.True(AudioListener.pause);
			Assert.False(fired);
			StandIn.Engine.SendApplicationMessage("OnApplicationFocus", true);
			Frames(30);
			Assert.False(GameController.Paused);
			Assert.Equal(1f, Time.timeScale);
			Assert.False(AudioListener.pause);
			Assert.True(fired);
			// Exactly one event per change is expected, in the order they happened.
			Assert.Equal(new[] { FocusState.UnFocus, FocusState.Focus }, focus);
		}

		[Fact]
		public void FocusComingBackKeepsThePlayersOwnPause()
		{
			StartGame();
			// The player's own pause is set before focus is lost. Two losses and one return must
			// leave it on, so coming back into focus cannot simply unpause.
			GameController.Pause(true);

			StandIn.Engine.SendApplicationMessage("OnApplicationFocus", false);
			StandIn.Engine.SendApplicationMessage("OnApplicationFocus", false);
			StandIn.Engine.SendApplicationMessage("OnApplicationFocus", true);
			Assert.True(GameController.Paused);
			Assert.Equal(0f, Time.timeScale);

			// Only the player's own unpause ends the pause.
			GameController.Pause(false);
			Assert.False(GameController.Paused);
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void ARestartFromThePauseStartsTheNewGameUnpaused()
		{
			StartGame();
			// The old controller is kept to prove the restart builds a new one.
			var old = GameController.Instance;
			GameController.Pause(true);

			// The restart comes while paused, and the new scene must not inherit the zero time
			// scale.
			GameController.Instance.RESTART();
			Frames(5);

			Assert.NotSame(old, GameController.Instance);
			Assert.False(GameController.Paused);
			Assert.Equal(1f, Time.timeScale);
			// The new controller still reacts to losing focus, so its focus handling is live after
			// the restart.
			StandIn.Engine.SendApplicationMessage("OnApplicationFocus", false);
			Assert.Equal(0f, Time.timeScale);
		}

		/// <summary>
		/// Moves the scene's ad back-end to a stage as it moves itself when its SDK shows an ad; the
		/// SDK stand-in never has one to show, so no show request gets that far here.
		/// </summary>
		private static void AdStage(StateAdvert stage)
		{
			// SetState is non-public, so reflection calls it with the interstitial type, the stage
			// and a Finish result. If no such method is found, the Invoke line throws.
			var cernel = InitAdCernel.GetAdvertCernel;
			var setState = cernel.GetType().GetMethod("SetState", BindingFlags.Instance | BindingFlags.NonPublic);
			setState.Invoke(cernel, new object[] { AdType.INTERSTITIAL, stage, AdStateResult.Finish });
		}

		[Fact]
		public void TheGameIsPausedWhileAnAdIsShown()
		{
			StartGame();

			// The Begin stage alone pauses the game with time stopped.
			AdStage(StateAdvert.Begin);
			Assert.True(GameController.Paused);
			Assert.Equal(0f, Time.timeScale);
			// The app's own focus coming back while the ad is still up does not end the pause.
			StandIn.Engine.SendApplicationMessage("OnApplicationFocus", false);
			StandIn.Engine.SendApplicationMessage("OnApplicationFocus", true);
			Assert.True(GameController.Paused);
			// The test moves through End and then Closed before it checks that the pause is over.
			AdStage(StateAdvert.End);
			AdStage(StateAdvert.Closed);

			Assert.False(GameController.Paused);
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void FadeToBlackAndBackCallsItsCallbackOnceAtTheEnd()
		{
			StartGame();
			// The fade is a child named Image under the BlackScreen object. Its enabled flag and
			// alpha show how far the fade has gone.
			var image = GameObject.Find("BlackScreen").transform.Find("Image").GetComponent<Image>();
			int calls = 0;

			// For a one-second fade out and back, the screen is expected to be nearly black after
			// 15 frames with no callback yet. After 35 frames in all it is hidden and clear, and
			// the callback has run exactly once.
			BlackScreen.StaticShowAndHide(1f, () => calls++);
			Frames(15);
			Assert.True(image.enabled);
			Assert.True(image.color.a > 0.9f);
			Assert.Equal(0, calls);
			Frames(20);

			Assert.False(image.enabled);
			Assert.Equal(0f, image.color.a);
			Assert.Equal(1, calls);
		}

		[Fact]
		public void FadeToBlackStaysBlackUntilHiddenAndRunsDuringAPause()
		{
			StartGame();
			var image = GameObject.Find("BlackScreen").transform.Find("Image").GetComponent<Image>();
			bool shown = false, hidden = false;
			// The pause comes first, to show that the fade still advances while the time scale is
			// 0.
			GameController.Pause(true);

			// StaticShow leaves the screen fully opaque after its callback. Only StaticHide
			// disables the image again.
			BlackScreen.StaticShow(0.5f, () => shown = true);
			Frames(30);
			Assert.True(shown);
			Assert.True(image.enabled);
			Assert.Equal(1f, image.color.a);
			BlackScreen.StaticHide(0.5f, () => hidden = true);
			Frames(30);

			Assert.True(hidden);
			Assert.False(image.enabled);
		}
	}
}
