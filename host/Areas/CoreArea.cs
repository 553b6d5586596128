// The start: what every game scene holds: GameController, GameMenu's canvas roots, SaveDataController, ControllerFocusApplication, BlackScreen, AudioSettings, TimerController, built in the game scene.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class CoreArea
	{
		public static GameController GameController;
		public static SaveDataController SaveData;
		public static ControllerFocusApplication Focus;
		public static TimerController Timers;
		public static BlackScreen BlackScreen;
		public static AudioSettings Audio;
		public static SettingsPanel Settings;

		/// <summary>Builds this area's part of the game scene (scene 2; the tutorial scene 3 holds it too).</summary>
		public static void Build(GameWorld world)
		{
			var controllers = Host.Build.Go("CONTROLLERS");
			GameController = Host.Build.Add<GameController>("GameController", controllers.transform);
			SaveData = Host.Build.Add<SaveDataController>("SaveDataController", controllers.transform);
			Host.Build.Set(SaveData, "timeChangeData", 10f);
			Focus = Host.Build.Add<ControllerFocusApplication>("ControllerFocusApplication", controllers.transform);
			Timers = Host.Build.Add<TimerController>("TimerController", controllers.transform);
			// AudioController comes with it ([RequireComponent]); its presets stay empty, so the built-in ones are used.
			Audio = Host.Build.Add<AudioSettings>("AudioSettings", controllers.transform);

			BuildSensitivity(controllers.transform);

			BlackScreen = BuildBlackScreen(world.Canvas);
			Settings = BuildSettings(world.Canvas);
		}

		/// <summary>
		/// Sensitivity with its four look values. It adds the "SLook"/"SLookAttack" save records once per
		/// run, and they are read by the next load of the player data: the scene that the start loads the
		/// data in (the menu) has to hold it too, else the values stay unloaded (zero) in the game.
		/// </summary>
		public static Sensitivity BuildSensitivity(Transform parent)
		{
			var sensitivity = Host.Build.Add<Sensitivity>("Sensitivity", parent);
			Host.Build.Set(sensitivity, "lookSensitivityX", new FloatValue { Value = 0.1f, Min = 0.02f, Max = 0.3f });
			Host.Build.Set(sensitivity, "lookSensitivityY", new FloatValue { Value = 0.1f, Min = 0.02f, Max = 0.3f });
			Host.Build.Set(sensitivity, "lookAttackSensitivityX", new FloatValue { Value = 0.05f, Min = 0.01f, Max = 0.2f });
			Host.Build.Set(sensitivity, "lookAttackSensitivityY", new FloatValue { Value = 0.05f, Min = 0.01f, Max = 0.2f });
			return sensitivity;
		}

		/// <summary>A full-screen black image on top of the canvas, faded by BlackScreen.</summary>
		private static BlackScreen BuildBlackScreen(Transform canvas)
		{
			var go = Host.Build.Ui("BlackScreen", canvas);
			var image = GameScenes.Ui<Image>("Image", go.transform);
			image.color = Color.black;
			Stretch(image.rectTransform);
			var screen = Host.Build.Add<BlackScreen>(go);
			Host.Build.Set(screen, "Image", image);
			return screen;
		}

		/// <summary>The settings panel: sound and music on/off buttons and the two look sensitivity sliders.</summary>
		private static SettingsPanel BuildSettings(Transform canvas)
		{
			var go = Host.Build.Ui("SettingsPanel", canvas);
			var panel = Host.Build.Add<SettingsPanel>(go);
			Host.Build.Set(panel, "SoundOnButton", Button("SoundOnButton", go.transform, panel.SwitchSound));
			Host.Build.Set(panel, "SoundOffButton", Button("SoundOffButton", go.transform, panel.SwitchSound));
			Host.Build.Set(panel, "MusicOnButton", Button("MusicOnButton", go.transform, panel.SwitchMusic));
			Host.Build.Set(panel, "MusicOffButton", Button("MusicOffButton", go.transform, panel.SwitchMusic));
			Host.Build.Set(panel, "m_LookSlider", GameScenes.Ui<Slider>("LookSlider", go.transform));
			Host.Build.Set(panel, "m_LookAttackSlider", GameScenes.Ui<Slider>("LookAttackSlider", go.transform));
			return panel;
		}

		private static GameObject Button(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
		{
			var button = GameScenes.Ui<Button>(name, parent);
			Host.Build.Add<Image>(button.gameObject);
			button.onClick.AddListener(onClick);
			return button.gameObject;
		}

		private static void Stretch(RectTransform rect)
		{
			rect.anchorMin = Vector2.zero;
			rect.anchorMax = new Vector2(1f, 1f);
			rect.offsetMin = Vector2.zero;
			rect.offsetMax = Vector2.zero;
		}
	}
}
