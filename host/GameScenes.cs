// The start: the scenes and prefabs of the build, built in code from the game's own classes.
using System;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	public static class GameScenes
	{
		public const int Game = 2;
		public const int Tutorial = 3;

		private static bool s_Logging;
		private static GameWorld s_World;

		/// <summary>Registers a builder for each scene index of the build and the prefabs that Resources.Load asks for.</summary>
		public static void RegisterAll()
		{
			Engine.RegisterScene((int)Scenes.Menu, "Menu", BuildMenu);
			Engine.RegisterScene(Game, "Game", BuildGame);
			Engine.RegisterScene(Tutorial, "Tutorial", BuildTutorial);
			Build.Prefab("UI/LoadingPanel", go => LoadingPanel(go));
			// The weapons' model prefabs: the catalogue keeps them from its first use, so they are there from the start.
			foreach (var data in WeaponDataInit.Get())
				foreach (var item in data.Items)
					Build.Prefab("Weapons/Models/M_" + item.Name, go => Build.Add<MeshRenderer>(go));
			SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("[host] loaded scene " + scene.buildIndex + " (" + scene.name + ")");
			if (s_Logging) return;
			s_Logging = true;
			StaticData.EndLoadPD += () => Console.WriteLine("[host] player data loaded: money " + StaticData.PD.Money);
		}

		public static void BuildMenu()
		{
			Camera("Main Camera");
			var canvas = Canvas("Canvas");
			var menu = Build.Add<MenuScript>("Menu", null);
			menu.MenuPanel = Build.Ui("MenuPanel", canvas);
			menu.LoadingPanel = LoadingPanel(Build.Ui("LoadingPanel", canvas));
			CoreArea.BuildSensitivity(null);
			EconomyArea.BuildPromo();
		}

		public static void BuildGame()
		{
			BuildAreas(true);
		}

		/// <summary>The game scene's areas without the story chain (its first mission would start over the tutorial), and the tutorial's own objects.</summary>
		public static void BuildTutorial()
		{
			BuildAreas(false);
			MissionsArea.BuildTutorial(s_World);
		}

		private static void BuildAreas(bool story)
		{
			var world = s_World = new GameWorld { Camera = Camera("Main Camera"), Canvas = Canvas("Canvas") };
			CoreArea.Build(world);
			PlayerArea.Build(world);
			MiscArea.Build(world);
			VehiclesArea.Build(world);
			NpcArea.Build(world);
			MissionsArea.Build(world, story);
			EconomyArea.Build(world);
			HudArea.Build(world);
		}

		public static Camera Camera(string name)
		{
			var go = Build.Go(name);
			go.tag = "MainCamera";
			return Build.Add<Camera>(go);
		}

		public static Transform Canvas(string name)
		{
			var go = Build.Ui(name, null);
			Build.Add<Canvas>(go);
			Build.Add<CanvasScaler>(go);
			return go.transform;
		}

		public static T Ui<T>(string name, Transform parent) where T : Component
		{
			return Build.Add<T>(Build.Ui(name, parent));
		}

		/// <summary>The loading panel: a progress slider, a percent, a tip and the promo background.</summary>
		public static UIPanelLoading LoadingPanel(GameObject go)
		{
			Build.Add<RectTransform>(go);
			var panel = Build.Add<UIPanelLoading>(go);
			panel.LoadPercent = Ui<Text>("LoadPercent", go.transform);
			panel.LoadText = Ui<Text>("LoadText", go.transform);
			panel.LoadSlider = Ui<Slider>("LoadSlider", go.transform);
			var promo = Ui<SwitchPromoImage>("Promo", go.transform);
			promo.LoadBackImage = Build.Add<Image>(promo.gameObject);
			promo.IndexLoadingImages = new int[0];
			panel.SwitcherPromo = promo;
			return panel;
		}
	}
}
