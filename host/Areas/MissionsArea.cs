// The start: story missions, dialogs and side jobs, built in the game scene.
using System;
using System.Collections.Generic;
using System.Reflection;
using PrilaVan;
using SOLTAZO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
	public static class MissionsArea
	{
		/// <summary>The story chain: mission ids and the Resources paths of their prefabs, in order.</summary>
		public static readonly string[] MissionIDs = { "M1", "M2" };
		public static readonly string[] MissionPaths = { "Missions/Mission_1", "Missions/Mission_2" };

		public static MiniKostilMissionController Story;
		public static DialogViewer Dialogs;
		public static UIPanelMacroDialog MacroDialog;
		public static UIPanelMiniDialog MiniDialog;
		public static CheckPointArrow Arrow;
		public static UIMissionCompletedInfo CompletedPanel;
		public static UIMissionFailedInfo FailedPanel;
		public static TimerController Timers;
		public static SOLTAZOQuestGiver QuestGiver;
		public static SOLTAZOQuestGiverUI QuestGiverUI;
		public static TutorialGameScene Tutorial;

		/// <summary>The weapon the tutorial hands over at its pickup point (the pistol G_17 comes at its end).</summary>
		public const WeaponsKinds TutorialWeapon = WeaponsKinds.M_2004;

		/// <summary>
		/// Builds this area's part of the game scene (scene 2; the tutorial scene 3 holds it too, with a story controller
		/// that has no missions: the phone asks it whether a mission runs).
		/// </summary>
		public static void Build(GameWorld world, bool story = true)
		{
			BuildTimers();
			BuildDialogs(world);
			BuildMissionPanels(world);
			BuildCheckPointArrow(world);
			if (story) BuildStory();
			else Story = Host.Build.Add<MiniKostilMissionController>("MiniKostilMissionController", null);
			BuildQuestGiver(world);
			BuildTutorialHelpers(world);
		}

		/// <summary>TimerController, unless the core part of the scene holds it already.</summary>
		public static TimerController BuildTimers()
		{
			Timers = Object.FindObjectOfType<TimerController>();
			if (Timers == null) Timers = Host.Build.Add<TimerController>("TimerController", null);
			return Timers;
		}

		/// <summary>DialogViewer with its two views: the big (macro) panel with a skip button and the subtitle line.</summary>
		public static DialogViewer BuildDialogs(GameWorld world)
		{
			var macroGo = Host.Build.Ui("MacroDialog", world.Canvas);
			var macroText = GameScenes.Ui<Text>("Text", macroGo.transform);
			var macroIcon = GameScenes.Ui<Image>("Icon", macroGo.transform);
			var skip = Button(Host.Build.Ui("Skip", macroGo.transform));
			macroGo.SetActive(false);
			MacroDialog = Host.Build.Add<UIPanelMacroDialog>(macroGo);
			MacroDialog.Text = macroText;
			MacroDialog.Icon = macroIcon;
			MacroDialog.SkipButton = skip;

			MiniDialog = TextPanel<UIPanelMiniDialog>("MiniDialog", world.Canvas, (panel, text) => panel.Text = text);

			var go = Host.Build.Go("DialogViewer");
			go.SetActive(false);
			Dialogs = Host.Build.Add<DialogViewer>(go);
			Host.Build.Set(Dialogs, "m_MacroDialog", MacroDialog);
			Host.Build.Set(Dialogs, "m_MiniDialog", MiniDialog);
			go.SetActive(true);
			return Dialogs;
		}

		/// <summary>A pointer button group with one button (ID 0) whose trigger area is the object's image.</summary>
		public static UIPointerDownUpElements Button(GameObject go)
		{
			var image = Host.Build.Add<Image>(go);
			var button = Host.Build.Add<UIPointerDownUpElements>(go);
			var element = new UIPointerDownUpElements.ButtonElement { ID = 0 };
			element.Info.TriggerTarget = image;
			element.Info.Image = image;
			Host.Build.Set(button, "m_Buttons", new[] { element });
			return button;
		}

		/// <summary>
		/// The tutorial overlays the game scene holds: SplashTutorial (the moving and shooting splashes, the finger
		/// pointer and its close button) and TutorialController with its popups (vehicles, aim, fire, bonus panel),
		/// each a prefab with a close button that TutorialController puts under GameMenu's misc root.
		/// </summary>
		public static void BuildTutorialHelpers(GameWorld world)
		{
			var splashGo = Host.Build.Ui("SplashTutorial", world.Canvas);
			var close = Button(Host.Build.Ui("Close", splashGo.transform));
			var background = Host.Build.Ui("Background", splashGo.transform);
			var moving = Host.Build.Ui("Moving", splashGo.transform);
			var shoot = Host.Build.Ui("Shoot", splashGo.transform);
			var finger = Host.Build.Ui("Finger", splashGo.transform);
			var fingerText = GameScenes.Ui<Text>("FingerText", finger.transform);
			var splash = Host.Build.Add<SplashTutorial>(splashGo);
			var objectType = typeof(SplashTutorial).GetNestedType("TutorialObject", BindingFlags.NonPublic);
			var objects = Array.CreateInstance(objectType, 2);
			objects.SetValue(TutorialObject(objectType, SplashTutorial.TutorialType.Moving, moving), 0);
			objects.SetValue(TutorialObject(objectType, SplashTutorial.TutorialType.Shoot, shoot), 1);
			Host.Build.Set(splash, "m_CloseButton", close);
			Host.Build.Set(splash, "m_Background", background);
			Host.Build.Set(splash, "m_Tutorials", objects);
			Host.Build.Set(splash, "m_AnimatedFinger", finger.GetComponent<RectTransform>());
			Host.Build.Set(splash, "m_FingerText", fingerText);

			var controller = Host.Build.Add<TutorialController>("TutorialController", null);
			var nodeType = typeof(TutorialController).GetNestedType("Node", BindingFlags.NonPublic);
			Host.Build.Set(controller, "m_FlyTutor", Popup(nodeType, TutorialController.TUTOR_FLY_VEH, 1f, true));
			Host.Build.Set(controller, "m_GroundTutor", Popup(nodeType, TutorialController.TUTOR_GROUND_VEH, 1f, true));
			Host.Build.Set(controller, "m_AimTutor", Popup(nodeType, TutorialController.TUTOR_AIM_ATTACK, 0f, false));
			Host.Build.Set(controller, "m_FireTutor", Popup(nodeType, TutorialController.TUTOR_FIRE_ATTACK, 0f, false));
			Host.Build.Set(controller, "m_BonusPanel", Popup(nodeType, TutorialController.TUTOR_BONUS_PANEL, 0f, false));
		}

		private static object TutorialObject(Type type, SplashTutorial.TutorialType kind, GameObject go)
		{
			var node = Activator.CreateInstance(type, true);
			Host.Build.Set(node, "Type", kind);
			Host.Build.Set(node, "Object", go);
			Host.Build.Set(node, "Blocking", true);
			return node;
		}

		private static object Popup(Type type, string key, float timerBlock, bool disableFullUI)
		{
			var prefab = Host.Build.Prefab("UI/Tutorials/" + key, p =>
			{
				Host.Build.Add<RectTransform>(p);
				GameScenes.Ui<Text>("Text", p.transform);
				Button(Host.Build.Ui("Button", p.transform));
			});
			var node = Activator.CreateInstance(type, true);
			Host.Build.Set(node, "GO", prefab);
			Host.Build.Set(node, "TimerBlock", timerBlock);
			Host.Build.Set(node, "DisableFullUI", disableFullUI);
			return node;
		}

		/// <summary>The mission result panels that WholeMissionControllerSpawner looks for under the canvas root.</summary>
		public static void BuildMissionPanels(GameWorld world)
		{
			var done = Host.Build.Ui("MissionCompleted", world.Canvas);
			var coins = GameScenes.Ui<Text>("Coins", done.transform);
			var coinsImage = GameScenes.Ui<Image>("CoinsIcon", done.transform);
			var ammo = GameScenes.Ui<Text>("Ammo", done.transform);
			var ammoImage = GameScenes.Ui<Image>("AmmoIcon", done.transform);
			done.SetActive(false);
			CompletedPanel = Host.Build.Add<UIMissionCompletedInfo>(done);
			CompletedPanel.RewardCoinsText = coins;
			CompletedPanel.RewardCoinsImage = coinsImage;
			CompletedPanel.RewardAmmoText = ammo;
			CompletedPanel.RewardAmmoImage = ammoImage;

			FailedPanel = TextPanel<UIMissionFailedInfo>("MissionFailed", world.Canvas, (panel, text) => panel.FailedText = text);
			UiButton("Close", done.transform, () => CompletedPanel.Active(false));
			UiButton("Close", FailedPanel.transform, () => FailedPanel.Active(false));
		}

		/// <summary>A button whose click runs the action, as a listener set in the scene's OnClick list.</summary>
		private static Button UiButton(string name, Transform parent, UnityAction onClick)
		{
			var button = GameScenes.Ui<Button>(name, parent);
			button.onClick.AddListener(onClick);
			return button;
		}

		/// <summary>A hidden panel under the canvas with its line of text ("Text"), which setText hands to the panel.</summary>
		private static T TextPanel<T>(string name, Transform canvas, Action<T, Text> setText) where T : Component
		{
			var go = Host.Build.Ui(name, canvas);
			var text = GameScenes.Ui<Text>("Text", go.transform);
			go.SetActive(false);
			var panel = Host.Build.Add<T>(go);
			setText(panel, text);
			return panel;
		}

		/// <summary>CheckPointArrow with its pool of arrows (the prefab "Prefab/CheckPointArrow": an arrow with its distance text).</summary>
		public static CheckPointArrow BuildCheckPointArrow(GameWorld world)
		{
			Host.Build.Prefab("Prefab/CheckPointArrow", p =>
			{
				Host.Build.Add<RectTransform>(p);
				Host.Build.Add<Image>(p);
				GameScenes.Ui<Text>("Distance", p.transform);
			});
			var parent = Host.Build.Ui("CheckPointArrows", world.Canvas).GetComponent<RectTransform>();
			var go = Host.Build.Go("CheckPointArrow");
			go.SetActive(false);
			var pool = Host.Build.Add<MiniPullCheckArrow>(go);
			Host.Build.Set(pool, "ParentArrows", parent);
			Arrow = Host.Build.Add<CheckPointArrow>(go);
			go.SetActive(true);
			return Arrow;
		}

		/// <summary>MiniKostilMissionController with the story list and the mission prefabs it loads.</summary>
		public static MiniKostilMissionController BuildStory()
		{
			s_Bot = null;
			for (int i = 0; i < MissionPaths.Length; i++)
			{
				int index = i;
				Host.Build.Prefab(MissionPaths[i], p => MissionPrefab(p, index));
			}

			Host.Build.Add<MissionEventActions>("MissionEventActions", null);

			var go = Host.Build.Go("MiniKostilMissionController");
			go.SetActive(false);
			Story = Host.Build.Add<MiniKostilMissionController>(go);
			var nodeType = typeof(MiniKostilMissionController).GetNestedType("Node", BindingFlags.NonPublic);
			var nodes = Array.CreateInstance(nodeType, MissionIDs.Length);
			for (int i = 0; i < MissionIDs.Length; i++)
			{
				var node = Activator.CreateInstance(nodeType, true);
				Host.Build.Set(node, "ID", MissionIDs[i]);
				Host.Build.Set(node, "DisplayID", (i + 1).ToString());
				Host.Build.Set(node, "Path", MissionPaths[i]);
				nodes.SetValue(node, i);
			}
			Host.Build.Set(Story, "m_MissionPaths", nodes);
			go.SetActive(true);
			return Story;
		}

		/// <summary>
		/// A story mission: WholeMissionControllerSpawner with two parts (SubMission), each a waypoint mission led by
		/// a bot (the partner, a human with MissionAI spawned with the part): first reach a point, then, from there,
		/// get in the car spawned with the second part and kill a target, a man standing on the ground. The mission's
		/// dialogs are MissionsDialogs mission 'index': the first mission's in the subtitle line, with a cut-scene
		/// before its second part; the second mission's in the big dialog.
		/// </summary>
		private static void MissionPrefab(GameObject root, int index)
		{
			var spawner = Host.Build.Add<WholeMissionControllerSpawner>(root);
			var pointAt = new Vector3(20f + 10f * index, 0f, 30f);

			var reach = Part(root, "Part_1", new Vector3(5f, 0f, 5f));
			var point = Host.Build.Add<Destination>("Point", reach.transform);
			point.transform.position = pointAt;
			HudArea.Mapped(point.gameObject, "MissionPoint", Maps.PriorityMapIcon.Mission);
			Host.Build.Add<MapMissionObject>(point.gameObject);
			Host.Build.Set(reach, "m_Tasks", new List<SimpleWaypoint> { point });

			var ride = Part(root, "Part_2", pointAt);
			var car = Host.Build.Add<SpawnerForWaypoint>("Car", ride.transform);
			car.transform.position = pointAt + new Vector3(5f, 0f, 5f);
			Host.Build.Set(car, "m_Prefab", Resources.Load("Vehicles/Cars/Game/SUV") as GameObject);
			var getIn = Host.Build.Add<GetInWithSpawner>("GetInCar", ride.transform);
			Host.Build.Set(getIn, "m_Spawner", car);
			var targetGo = Host.Build.Go("Target", ride.transform);
			targetGo.transform.position = new Vector3(40f, 0f, 40f);
			// a character, as the NPC area builds people, so that the game's bullets hurt him (ManagerEffects hands damage to an IReceiver)
			NpcArea.Human(targetGo, false, false);
			var kill = Host.Build.Add<Kill>("KillTarget", ride.transform);
			kill.SetTarget(targetGo.transform);
			Host.Build.Set(ride, "m_Tasks", new List<SimpleWaypoint> { getIn, kill });
			if (index == 0) ride.transform.parent.GetComponent<SubMission>().Before = CutScene(ride.transform.parent, car.transform, targetGo.transform);

			Host.Build.Set(spawner, "m_SubMissions", root.GetComponentsInChildren<SubMission>(true));
			Host.Build.Set(spawner, "m_DialogMission", index);
			Host.Build.Set(spawner, "m_BeginDialogs", new[] { 0 });
			Host.Build.Set(spawner, "m_MacroDialogs", index == 1);
			Host.Build.Set(spawner, "m_FailText", "Mission failed");
			Host.Build.Set(spawner, "m_RewardCoins", 100 * (index + 1));
		}

		/// <summary>
		/// A part of a story mission: its waypoint mission with the partner spawned at the place given, hidden till the
		/// part turns it on (after its cut-scene, if it has one).
		/// </summary>
		private static IBotMission Part(GameObject root, string name, Vector3 partnerAt)
		{
			var part = Host.Build.Add<SubMission>(name, root.transform);
			part.MissionRespawnPoint = Host.Build.Go("RespawnPoint", part.transform).transform;
			var missionGo = Host.Build.Go("Mission", part.transform);
			missionGo.SetActive(false);
			var mission = Host.Build.Add<IBotMission>(missionGo);
			var bot = Host.Build.Add<SpawnerForWaypoint>("Partner", mission.transform);
			bot.transform.position = partnerAt;
			Host.Build.Set(bot, "m_Prefab", BotPrefab());
			Host.Build.Set(mission, "m_PrefabCharacter", bot);
			part.Mission = mission;
			return mission;
		}

		/// <summary>
		/// A cut-scene played before a part (hidden till the part starts it): the cut-scene camera flies to a point
		/// that looks at the first target, then to one that looks at the second, a second each. Its cameras are the
		/// scene's main and cut-scene cameras, which it finds at its start (a prefab holds no scene object).
		/// </summary>
		private static CameraEffectCutScene CutScene(Transform part, Transform first, Transform second)
		{
			var go = Host.Build.Go("CutScene", part);
			go.SetActive(false);
			var cutScene = Host.Build.Add<CameraEffectCutScene>(go);
			Host.Build.Set(cutScene, "m_ControlPoints", new List<CameraControlPoint>
			{
				ControlPoint(go.transform, "ShowCar", first, new Vector3(-6f, 4f, -6f)),
				ControlPoint(go.transform, "ShowTarget", second, new Vector3(-8f, 5f, -8f))
			});
			return cutScene;
		}

		/// <summary>A cut-scene's point: the camera is put at the offset from the target, looking at it, for a second.</summary>
		private static CameraControlPoint ControlPoint(Transform cutScene, string name, Transform target, Vector3 offset)
		{
			var position = Host.Build.Go(name, cutScene).transform;
			position.position = target.position + offset;
			position.LookAt(target.position);
			return new CameraControlPoint { Name = name, Position = position, Target = target, Commit = 1f, Speed = 1f, Precisely = true, OnEnd = new UnityEvent() };
		}

		private static GameObject s_Bot;

		/// <summary>The mission partner: a human built as the NPC area builds them, with MissionAI, whose Shoot and StopShhot KillBehaviour calls.</summary>
		private static GameObject BotPrefab()
		{
			if (s_Bot != null) return s_Bot;
			s_Bot = StandIn.Engine.NewPrefab("Partner");
			StandIn.Engine.Load(() =>
			{
				NpcArea.Human(s_Bot, false, false);
				Host.Build.Add<MissionAI>(s_Bot);
			});
			return s_Bot;
		}

		/// <summary>
		/// A quest giver (SOLTAZO) with its zone, the giver panel and its countdown, the giver hub and the side-job
		/// handlers (analytics and ads) that SOLTAZOMissionControl calls.
		/// </summary>
		public static SOLTAZOQuestGiver BuildQuestGiver(GameWorld world)
		{
			Host.Build.Add<SOLTAZOTimeController>("SOLTAZOTimeController", null);
			Host.Build.Add<SOLTAZOQuestGiverControl>("SOLTAZOQuestGiverControl", null);
			var handlers = Host.Build.Go("SOLTAZOHandlers");
			Host.Build.Add<SOLTAZOAnalytics>(handlers);
			var ad = new PriorityADForTaskStates();
			// NONE and ABANDONED show no ad; start, complete, cancel and fail an interstitial first (AdGenerator's what 0).
			Host.Build.Set(ad, "m_Priorities", new[] { -1, 0, 0, 0, 0, -1 });
			Host.Build.Set(Host.Build.Add<SOLTAZO_AD>(handlers), "ad", ad);

			var ui = Host.Build.Ui("QuestGiverPanel", world.Canvas);
			var panel = Host.Build.Ui("Panel", ui.transform);
			var available = Host.Build.Ui("Available", panel.transform);
			var notAvailable = Host.Build.Ui("NotAvailable", panel.transform);
			QuestGiverUI = Host.Build.Add<SOLTAZOQuestGiverUI>(ui);
			Host.Build.Set(QuestGiverUI, "PanelSOLTAZOQuestGiverUI", panel);
			Host.Build.Set(QuestGiverUI, "PanelAvailable", available);
			Host.Build.Set(QuestGiverUI, "PanelNotAvailable", notAvailable);
			QuestGiverUI.Name = GameScenes.Ui<Text>("Name", available.transform);
			QuestGiverUI.Description = GameScenes.Ui<Text>("Description", available.transform);
			QuestGiverUI.Timer = GameScenes.Ui<Text>("Timer", available.transform);
			QuestGiverUI.Count = GameScenes.Ui<Text>("Count", available.transform);
			QuestGiverUI.CurrentFaceQuestGiver = GameScenes.Ui<Image>("Face", available.transform);
			QuestGiverUI.MissionIcon = GameScenes.Ui<Image>("Icon", available.transform);
			QuestGiverUI.MissionIcon1 = GameScenes.Ui<Image>("Icon1", available.transform);
			QuestGiverUI.RewardText = new[] { GameScenes.Ui<Text>("Reward0", available.transform), GameScenes.Ui<Text>("Reward1", available.transform) };
			QuestGiverUI.MissionIcon2 = GameScenes.Ui<Image>("Icon2", notAvailable.transform);
			QuestGiverUI.TimerWait = GameScenes.Ui<Text>("TimerWait", notAvailable.transform);
			UiButton("Accept", available.transform, QuestGiverUI.AcceptMission);
			UiButton("Cancel", panel.transform, QuestGiverUI.CancelMission);
			available.SetActive(false);
			notAvailable.SetActive(false);
			panel.SetActive(false);

			var go = Host.Build.Go("QuestGiver_0");
			go.transform.position = new Vector3(-30f, 0f, 10f);
			var zone = Host.Build.Add<TriggerZone>("Zone", go.transform);
			var box = Host.Build.Add<BoxCollider>(zone.gameObject);
			box.isTrigger = true;
			box.size = new Vector3(3f, 2f, 3f);
			QuestGiver = Host.Build.Add<SOLTAZOQuestGiver>(go);
			Host.Build.Set(QuestGiver, "info", new SOLTAZOQuestGiverInfo
			{
				ID = 0,
				SecondsDelay = 600f,
				State = SOLTAZOQuestGiverState.Init,
				SOLTAZOMiniMissionList = (SOLTAZOTypeMission[])Enum.GetValues(typeof(SOLTAZOTypeMission))
			});
			return QuestGiver;
		}

		/// <summary>
		/// The pause panel's tasks tab (its panel given): TasksPanelUI with the running job's MissionTaskPanel (texts, icon,
		/// progress and timer sliders, the timer panel, two reward elements, the skip and restart buttons) and the
		/// NotAvailableMission panel shown while no job runs.
		/// </summary>
		public static TasksPanelUI BuildTasksPanel(GameObject tab)
		{
			var taskGo = Host.Build.Ui("MissionTaskPanel", tab.transform);
			var task = Host.Build.Add<MissionTaskPanel>(taskGo);
			task.Name = GameScenes.Ui<Text>("Name", taskGo.transform);
			task.Description = GameScenes.Ui<Text>("Description", taskGo.transform);
			task.PercentProgress = GameScenes.Ui<Text>("PercentProgress", taskGo.transform);
			task.Giver = GameScenes.Ui<Text>("Giver", taskGo.transform);
			task.MissionIcon = GameScenes.Ui<Image>("Icon", taskGo.transform);
			task.ProgressCount = GameScenes.Ui<Slider>("ProgressCount", taskGo.transform);
			task.TimerPanel = Host.Build.Ui("TimerPanel", taskGo.transform);
			task.Timer = GameScenes.Ui<Text>("Timer", task.TimerPanel.transform);
			task.ProgressTimer = GameScenes.Ui<Slider>("ProgressTimer", task.TimerPanel.transform);
			task.RewardElements = new[] { Host.Build.Ui("Reward0", taskGo.transform), Host.Build.Ui("Reward1", taskGo.transform) };
			task.RewardText = Array.ConvertAll(task.RewardElements, e => GameScenes.Ui<Text>("Text", e.transform));
			var notAvailable = Host.Build.Ui("NotAvailableMission", tab.transform);
			GameScenes.Ui<Text>("Text", notAvailable.transform);
			var tasks = Host.Build.Add<TasksPanelUI>(tab);
			tasks.MissionTaskPanel = task;
			Host.Build.Set(tasks, "NotAvailableMission", notAvailable);
			UiButton("Skip", taskGo.transform, task.Skip);
			UiButton("Restart", taskGo.transform, tasks.ClickRestartButton);
			return tasks;
		}

		/// <summary>
		/// The tutorial scene's own objects (scene 3, built after the game scene's areas): TutorialGameScene with its
		/// start point, the weapon to pick up, two targets to destroy, the gift that gives the tank, and its tasks in
		/// order: take the weapon, destroy the targets, open the gift, get in the tank, drive out of the hangar.
		/// </summary>
		public static TutorialGameScene BuildTutorial(GameWorld world)
		{
			Host.Build.Prefab("3DArrowTarget", p => Host.Build.Add<MeshRenderer>(p));
			var targetPrefab = Host.Build.Prefab("Tutorial/Target", p =>
			{
				// a parked car's kind, with 100 health: twenty shots of the tutorial's rifle (a vehicle takes half a bullet's damage)
				VehiclesArea.Car(p, CarsKinds.SUV, 100f);
				Host.Build.Go("AimPoint", p.transform).transform.localPosition = new Vector3(0f, 0.75f, 0f);
			});

			var root = Host.Build.Go("Tutorial");
			root.transform.position = new Vector3(0f, 0f, -60f);
			Tutorial = Host.Build.Add<TutorialGameScene>(root);
			var playerPos = Host.Build.Go("PlayerPos", root.transform).transform;
			var weaponPivot = Host.Build.Go("WeaponPivot", root.transform).transform;
			weaponPivot.localPosition = new Vector3(0f, 1f, 8f);

			var targets = new SpawnerForWaypoint[2];
			var arrows = new Set3dTarget[2];
			for (int i = 0; i < targets.Length; i++)
			{
				targets[i] = Host.Build.Add<SpawnerForWaypoint>("Target_" + i, root.transform);
				targets[i].transform.localPosition = new Vector3(-4f + 8f * i, 0f, 25f);
				Host.Build.Set(targets[i], "m_Prefab", targetPrefab);
				arrows[i] = Host.Build.Add<Set3dTarget>(targets[i].gameObject);
			}

			var tank = Host.Build.Add<SpawnerForWaypoint>("TankSpawner", root.transform);
			tank.transform.localPosition = new Vector3(10f, 0f, 35f);
			Host.Build.Set(tank, "m_Prefab", Resources.Load("Vehicles/Cars/Game/" + StaticDataObjects.Cars.GetInfo<CarStatsInfo>((int)CarsKinds.Tank).Name) as GameObject);

			var takeWeapon = ZoneTask("Task_TakeWeapon", root.transform, weaponPivot.localPosition, Tutorial.WeaponTZ_OnActivation);
			var destroyTargets = TriggerTask("Task_DestroyTargets", root, "DestroyTargets_Condition", Tutorial.DestroyAllTargets_OnActivation);
			var openGift = TriggerTask("Task_OpenGift", root, "IsOpenGift", Tutorial.OnActivation_GiftBox);
			var getIn = Host.Build.Add<GetInWithSpawner>("Task_GetInTank", root.transform);
			Host.Build.Set(getIn, "m_Spawner", tank);
			var leave = ZoneTask("Task_LeaveHangar", root.transform, new Vector3(0f, 0f, 70f), Tutorial.OnActivation_OutTrigger);

			Host.Build.Set(Tutorial, "m_PlayerPos", playerPos);
			Host.Build.Set(Tutorial, "m_WeaponPivot", weaponPivot);
			Host.Build.Set(Tutorial, "m_WeaponType", TutorialWeapon);
			Host.Build.Set(Tutorial, "m_Preserve", Host.Build.Add<ChangeParentForSpawnerObjects>(root));
			Host.Build.Set(Tutorial, "m_TankSpawner", tank);
			Host.Build.Set(Tutorial, "m_Targets", targets);
			Host.Build.Set(Tutorial, "m_TargetsArrow", arrows);
			Host.Build.Set(Tutorial, "m_TimeAnalyticForBeginFire", Host.Build.Add<ComponentPeriods>(root));
			Host.Build.Set(Tutorial, "m_Tasks", new List<SimpleWaypoint> { takeWeapon, destroyTargets, openGift, getIn, leave });

			return Tutorial;
		}

		/// <summary>A task done when the player enters its trigger zone.</summary>
		private static DestinationTriggerZone ZoneTask(string name, Transform parent, Vector3 localPosition, UnityAction onActivation)
		{
			var task = Host.Build.Add<DestinationTriggerZone>(name, parent);
			task.transform.localPosition = localPosition;
			var zone = Host.Build.Add<TriggerZone>("Zone", task.transform);
			var box = Host.Build.Add<BoxCollider>(zone.gameObject);
			box.isTrigger = true;
			box.size = new Vector3(3f, 2f, 3f);
			Host.Build.Set(task, "m_Zone", zone);
			task.m_OnActivation = new UnityEvent();
			task.m_OnActivation.AddListener(onActivation);
			return task;
		}

		/// <summary>A task done when a condition method of the tutorial (found by name, as FuncEvent does) is true.</summary>
		private static Trigger TriggerTask(string name, GameObject tutorial, string condition, UnityAction onActivation)
		{
			var task = Host.Build.Add<Trigger>(name, tutorial.transform);
			var func = new FuncEvent();
			Host.Build.Set(func, "Target", tutorial);
			Host.Build.Set(func, "Script", typeof(TutorialGameScene).Name);
			Host.Build.Set(func, "Event", condition);
			task.m_Condition = func;
			task.m_OnActivation = new UnityEvent();
			task.m_OnActivation.AddListener(onActivation);
			return task;
		}
	}
}
