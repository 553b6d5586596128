using System;
using System.Linq;
using System.Reflection;
using Host;
using PrilaVan;
using SOLTAZO;
using Advertising;
using AppodealAds.Unity.Api;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>Story missions, dialogs, the checkpoint arrow and timers, built by MissionsArea.</summary>
	public class MissionsTests : GameTest
	{
		private const int MissionsScene = 70;

		/// <summary>
		/// The parts of this area that stand on their own, in a scene of their own (the whole game scene needs
		/// the player and the HUD of other areas; the pause panel stands in for the HUD's here, for the arrow).
		/// </summary>
		private static void LoadParts(bool story = false)
		{
			Engine.RegisterScene(MissionsScene, "Missions", () =>
			{
				var world = new GameWorld { Camera = GameScenes.Camera("Main Camera"), Canvas = GameScenes.Canvas("Canvas") };
				Build.Add<UIPausePanel>("PausePanel", world.Canvas);
				MissionsArea.BuildTimers();
				MissionsArea.BuildDialogs(world);
				MissionsArea.BuildMissionPanels(world);
				MissionsArea.BuildCheckPointArrow(world);
				if (story) MissionsArea.BuildStory();
			});
			StaticData.LoadPlayerData();
			Load(MissionsScene);
			Frames(1);
		}

		/// <summary>The game scene as the menu loads it.</summary>
		private static void LoadGame()
		{
			StaticData.LoadPlayerData();
			Load(GameScenes.Game);
			Frames(5);
		}

		/// <summary>A walker put where its AI walks it to (the engine stand-in moves no body by its velocity).</summary>
		private static void Walk(GameObject walker)
		{
			Frames(2);
			walker.transform.position = walker.GetComponent<ImprovedAICharacterControl>().Agent.destination;
			Frames(2);
		}

		private static void Press(UIPointerDownUpElements button)
		{
			button.Click(0, true);
			button.Click(0, false);
		}

		/// <summary>A click on the button at the path under the object.</summary>
		private static void Click(Component parent, string path)
		{
			parent.transform.Find(path).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		}

		/// <summary>
		/// The player walks into the quest giver's zone and back (a walk is a move of the player); the giver's panel
		/// stops the time, so the zone sees the player leave once a button of the panel has shut it.
		/// </summary>
		private static void VisitGiver()
		{
			var player = PlayerArea.Player.transform;
			var from = player.position;
			player.position = MissionsArea.QuestGiver.transform.position;
			Frames(2);
			player.position = from;
		}

		/// <summary>The OK of the message for the user (an unloaded ad's message pauses the game until it is tapped).</summary>
		private static void TapMessageOk()
		{
			var ok = Find<UIMessageForUser>().Button;
			ok.Click(2, true);
			ok.Click(2, false);
		}

		/// <summary>The game scene with the job the giver offers taken by its accept button.</summary>
		private static SOLTAZOQuestGiver AcceptJob()
		{
			LoadGame();
			VisitGiver();
			Click(MissionsArea.QuestGiverUI, "Panel/Available/Accept");
			TapMessageOk();
			return MissionsArea.QuestGiver;
		}

		private static Transform ArrowTarget()
		{
			var targets = (System.Collections.IList)typeof(CheckPointArrow).GetField("targets", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(CheckPointArrow.I);
			return targets.Count == 0 ? null : (Transform)targets[0].GetType().GetField("Target").GetValue(targets[0]);
		}

		[Fact]
		public void TimerCallsBackAfterTheDelayInScaledAndUnscaledTime()
		{
			LoadParts();
			bool scaled = false, unscaled = false;
			TimerController.StaticAddTimer(0.5f, () => scaled = true);
			TimerController.StaticAddTimer(0.5f, () => unscaled = true, true);
			Time.timeScale = 0f;
			Frames(10);
			Assert.False(unscaled);
			Frames(10);
			Assert.True(unscaled);
			Assert.False(scaled);
			Time.timeScale = 1f;
			Frames(20);
			Assert.True(scaled);
		}

		[Fact]
		public void StoppedTimerNeverCallsBackAndAnUpdatedOneCallsTheNewAction()
		{
			LoadParts();
			int calls = 0;
			int stopped = TimerController.StaticAddTimer(0.2f, () => calls += 100);
			TimerController.StaticStopTimer(ref stopped);
			Assert.Equal(TimerController.NULL_ID, stopped);

			int updated = TimerController.StaticAddTimer(0.2f, () => calls += 10);
			TimerController.StaticUpdateTimer(ref updated, 0.4f, () => calls += 1);
			Frames(9);
			Assert.Equal(0, calls);
			Frames(10);
			Assert.Equal(1, calls);

			int none = TimerController.NULL_ID;
			TimerController.StaticUpdateTimer(ref none, 0.1f, () => calls += 1000, createIfNone: true);
			Assert.NotEqual(TimerController.NULL_ID, none);
			Frames(10);
			Assert.Equal(1001, calls);
		}

		[Fact]
		public void MissionDialogShowsItsLinesOneAfterAnother()
		{
			LoadParts();
			StaticData.RUL = false;
			MissionsDialogs.PlayDialog(0, 2);
			var line = MissionsArea.MiniDialog.Text;
			Assert.True(MissionsArea.MiniDialog.gameObject.activeSelf);
			Assert.Equal("Sam: Let's get out of here! We have no time.", line.text);
			Frames(80);
			Assert.Equal("Sam: There is a car on the parking lot. We can drop out on it.", line.text);
			Assert.True(DialogViewer.I.IsDialogShow);
			Frames(90);
			Assert.False(DialogViewer.I.IsDialogShow);
			Assert.False(MissionsArea.MiniDialog.gameObject.activeSelf);
		}

		/// <summary>The second story mission begins with the big dialog: its lines go on in unscaled time, not while deep paused, and its skip button shuts it.</summary>
		[Fact]
		public void TheSecondMissionBeginsWithTheMacroDialogThatRunsInUnscaledTimeHoldsWhileDeepPausedAndIsSkippedByItsButton()
		{
			PlayerPrefs.SetString("COMPLETE_MISSIONM1", "1");
			StaticData.RUL = false;
			LoadGame();
			Assert.Equal("Mission_2(Clone)", Find<WholeMissionControllerSpawner>().name);
			var line = MissionsArea.MacroDialog.Text;
			Assert.True(MissionsArea.MacroDialog.IsActive);
			Assert.False(MissionsArea.MiniDialog.gameObject.activeSelf);
			Time.timeScale = 0f;
			DialogViewer.I.DeepPaused = true;
			Frames(90);
			Assert.Equal("Sam: It's time to catch up. I wait for you near the house.", line.text);
			DialogViewer.I.DeepPaused = false;
			Frames(60);
			Assert.Equal("Michael: I'll be here soon.", line.text);
			Press(MissionsArea.MacroDialog.SkipButton);
			Assert.False(MissionsArea.MacroDialog.IsActive);
			Assert.False(DialogViewer.I.IsDialogShow);
		}

		/// <summary>Marks a target 50 m ahead of the player and returns the arrows' parent a frame later.</summary>
		private static Transform ArrowsForATarget50mAhead(out Transform target)
		{
			LoadParts();
			Player.CurrentObjectPlayerControl = new GameObject("Player").transform;
			target = new GameObject("Target").transform;
			target.position = new Vector3(0f, 0f, 50f);
			Assert.True(CheckPointArrow.Static_AddTarget(target));
			Frames(1);
			return GameObject.Find("CheckPointArrows").transform;
		}

		[Fact]
		public void CheckPointArrowPointsAtTheTargetWithItsDistance()
		{
			var arrows = ArrowsForATarget50mAhead(out _);
			Assert.Equal(1, arrows.childCount);
			var arrow = arrows.GetChild(0);
			Assert.True(arrow.gameObject.activeSelf);
			Assert.Equal("50m", arrow.GetComponentInChildren<UnityEngine.UI.Text>(true).text);

			CheckPointArrow.Static_Clear();
			Frames(1);
			Assert.True(arrow == null);
		}

		[Fact]
		public void CheckPointArrowHidesTheArrowOfADestroyedTarget()
		{
			var arrow = ArrowsForATarget50mAhead(out var target).GetChild(0);
			Assert.True(arrow.gameObject.activeSelf);

			UnityEngine.Object.Destroy(target.gameObject);
			Frames(2);
			Assert.False(arrow.gameObject.activeSelf);
		}

		[Fact]
		public void TheQuestGiversOfferIsCancelledAndAcceptedByItsButtons()
		{
			LoadGame();
			var ui = MissionsArea.QuestGiverUI;
			var panel = ui.transform.Find("Panel").gameObject;
			var giver = MissionsArea.QuestGiver;
			Assert.Equal(SOLTAZOQuestGiverState.Ready, giver.Info.State);
			VisitGiver();
			Assert.True(panel.activeSelf);
			Assert.Equal(giver.Info.MissionInfo.Name, ui.Name.text);
			Click(ui, "Panel/Cancel");
			Assert.False(panel.activeSelf);
			Assert.False(SOLTAZOMissionControl.CheckIsTask);
			Assert.Equal(1f, Time.timeScale);
			Frames(2);

			VisitGiver();
			Assert.True(panel.activeSelf);
			Click(ui, "Panel/Available/Accept");
			Assert.False(panel.activeSelf);
			Assert.True(SOLTAZOMissionControl.CheckIsTask);
			Assert.Equal(SOLTAZOQuestGiverState.MissionStart, giver.Info.State);
			Assert.Contains("SOLTAZO:{ " + giver.Info.MissionInfo.TypeMission + " " + TaskParams.GetStateString(TaskDefStates.START) + " }", UserAnalytics.SentMessages);
		}

		/// <summary>
		/// Into a car by the HUD's car button; its popup stops the time and hides the HUD; closed, the car runs a
		/// townsperson over: the giver's panel stays shut all the while (no giver near) and the time runs again.
		/// </summary>
		[Fact]
		public void AKillByThePlayersCarLeavesTheQuestGiversPanelShut()
		{
			LoadGame();
			var car = UnityEngine.Object.Instantiate((GameObject)Resources.Load("Vehicles/Cars/Game/SUV"), PlayerArea.Player.transform.position + new Vector3(3, 0, 0), Quaternion.identity);
			Frames(30);
			var button = HudArea.GamePanel.CEB.Button;
			var touch = new PointerEventData { position = button.transform.Find("Button0").position };
			((IPointerDownHandler)button).OnPointerDown(touch);
			((IPointerUpHandler)button).OnPointerUp(touch);
			Frames(75);
			Assert.Equal(0f, Time.timeScale);
			Assert.False(MissionsArea.QuestGiverUI.gameObject.activeInHierarchy);
			Press(GameMenu.MiscRoot.GetComponentInChildren<UIPointerDownUpElements>());
			var man = UnityEngine.Object.Instantiate(NpcArea.Townsperson, car.transform.position + car.transform.forward * 3f, Quaternion.identity);
			car.GetComponent<Rigidbody>().velocity = car.transform.forward * 12f;
			Frames(2);
			man.SendMessage("OnCollisionEnter", new Collision(car.GetComponentInChildren<Collider>(), car.GetComponent<Rigidbody>().velocity, Vector3.zero));
			Frames(30);
			Assert.False(man.GetComponent<CharacterInfo>().LifeControl.Lived);
			Assert.False(MissionsArea.QuestGiverUI.gameObject.activeInHierarchy);
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void TheRunningJobIsShownInThePausePanelsTasksTabAndSkippedThere()
		{
			var giver = AcceptJob();
			Press(HudArea.GamePanel.UIMiniMap.Button);
			var tab = HudArea.InfoGame.TabButtons[1];
			tab.OnPointerClick(new PointerEventData());
			var tasks = tab.Panel.GetComponent<TasksPanelUI>();
			Assert.True(tasks.MissionTaskPanel.gameObject.activeInHierarchy);
			Assert.Equal(giver.Info.MissionInfo.Name, tasks.MissionTaskPanel.Name.text);
			Assert.Equal("+" + giver.Info.MissionInfo.Reward.Rewards.Values.First(), tasks.MissionTaskPanel.RewardText[0].text);

			Click(tasks, "MissionTaskPanel/Skip");
			Assert.False(SOLTAZOMissionControl.CheckIsTask);
			Assert.False(tasks.MissionTaskPanel.gameObject.activeSelf);
			Assert.True(tasks.transform.Find("NotAvailableMission").gameObject.activeSelf);
			Assert.Equal(SOLTAZOQuestGiverState.Ready, giver.Info.State);
			TapMessageOk();
			Click(HudArea.InfoGame, "CloseButton");
			Assert.False(GameController.Paused);
			Frames(30);
		}

		/// <summary>Any job the giver offers ends when its time is up (the time runs 10 times faster here, a third of a second a frame).</summary>
		[Fact]
		public void ASideJobEndsWhenItsTimeIsUpWithinAFrame()
		{
			var giver = AcceptJob();
			// off the road, where no car runs the player over in the job's five minutes
			PlayerArea.Player.transform.position = new Vector3(0f, 0f, -25f);
			double time = giver.Info.MissionInfo.TargetTimer.TotalSeconds;
			float start = Time.time;
			Time.timeScale = 10f;
			while (SOLTAZOMissionControl.CheckIsTask && Time.time - start < time * 2) Frames(1);
			// The last tick fires on the frame after the time is up.
			Assert.InRange(Time.time - start, time, time + 2 * Time.deltaTime);
		}

		/// <summary>
		/// A course job (the courier's, or a race) offered by the giver, taken, gone through its checkpoints (the player
		/// put at each in turn) and paid; the giver's cooldown then holds across a save.
		/// </summary>
		[Fact]
		public void ACourseJobIsOfferedGoneThroughItsCheckpointsAndPaidAndItsCooldownIsKeptAcrossASave()
		{
			var courses = new[] { SOLTAZOTypeMission.Courier, SOLTAZOTypeMission.AutoRace, SOLTAZOTypeMission.MotoRace };
			LoadGame();
			for (int i = 0; i < 50 && !courses.Contains(MissionsArea.QuestGiver.Info.MissionInfo.TypeMission); i++) LoadGame();
			var giver = MissionsArea.QuestGiver;
			int money = PlayerController.I.ControlCurrency.Money;
			int reward = giver.Info.MissionInfo.Reward.Rewards.Values.First();
			VisitGiver();
			Click(MissionsArea.QuestGiverUI, "Panel/Available/Accept");
			TapMessageOk();
			var player = PlayerArea.Player.transform;
			for (int i = 0; i < 20 && SOLTAZOMissionControl.CheckIsTask; i++)
			{
				Assert.Same(CheckpointsCars.I.MainCheckPoint.transform, ArrowTarget());
				player.position = CheckpointsCars.I.MainCheckPoint.transform.position;
				Frames(2);
			}
			Assert.Equal(SOLTAZOQuestGiverState.Wait, giver.Info.State);
			Assert.Equal(money + reward, PlayerController.I.ControlCurrency.Money);
			long done = StaticData.PD.QuestGiverTimers[0];
			Assert.True(done > 0);

			StaticData.PD.QuestGiverTimers[0] = 0;
			LoadGame();
			Assert.Equal(done, StaticData.PD.QuestGiverTimers[0]);
			Assert.Equal(SOLTAZOQuestGiverState.Wait, MissionsArea.QuestGiver.Info.State);
			VisitGiver();
			Assert.True(MissionsArea.QuestGiverUI.transform.Find("Panel/NotAvailable").gameObject.activeSelf);
			Assert.StartsWith("09:", MissionsArea.QuestGiverUI.TimerWait.text);
		}

		/// <summary>The test plays the SDK's part: both ad types are loaded, and the job's start asks for an interstitial first (its priority 0).</summary>
		[Fact]
		public void ASideJobsStartAsksTheAdServiceByItsPriority()
		{
			Appodeal.LoadedTypes = Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO;
			try
			{
				LoadGame();
				var shown = AdType.NONE;
				((IAdvertCernel)EconomyArea.AdBackEnd).ChangeState += s => { if (s.StateAdvert == StateAdvert.Begin) shown = s.AdvertType; };
				VisitGiver();
				Click(MissionsArea.QuestGiverUI, "Panel/Available/Accept");
				Assert.Equal(AdType.INTERSTITIAL, shown);
			}
			finally
			{
				Appodeal.LoadedTypes = 0;
			}
		}

		[Fact]
		public void AWaypointMissionLeadsToItsTargetShotWithTheAttackButtonItsPanelClosesByItsButtonAndTheNextStarts()
		{
			StaticData.LoadPlayerData();
			Load(GameScenes.Game);
			// no traffic car driving through the line of fire over the road
			VehiclesArea.Traffic.enabled = false;
			Frames(5);
			Assert.Equal("Mission_1(Clone)", Find<WholeMissionControllerSpawner>().name);
			var partner = GameObject.Find("Partner(Clone)");
			var point = Find<IBotMission>().GetCurrentTarget();
			Assert.IsType<Destination>(point);
			Assert.Same(point.Target(), ArrowTarget());
			Assert.Equal(point.Target().position, partner.GetComponent<ImprovedAICharacterControl>().Agent.destination);
			var main = Camera.main;
			Walk(partner);

			// The second part's cut-scene: the cut-scene camera takes over from the main one, then hands it back.
			var cutScene = GameObject.Find("CutSceneCamera").GetComponent<Camera>();
			Assert.True(cutScene.enabled);
			Assert.False(main.enabled);
			for (int i = 0; i < 100 && cutScene.enabled; i++) Frames(1);
			Assert.False(cutScene.enabled);
			Assert.Same(main, Camera.main);
			Frames(2);

			var mission = Find<IBotMission>();
			partner = GameObject.Find("Partner(Clone)");
			Assert.Equal("Part_2(Clone)", mission.transform.parent.name);
			var getIn = mission.GetCurrentTarget();
			Assert.IsType<GetInWithSpawner>(getIn);
			Assert.Same(getIn.Target(), ArrowTarget());
			Walk(partner);
			Assert.Same(getIn.Target().GetComponent<VehicleInfo>(), partner.GetComponent<CharacterInfo>().VehicleControl.GetCurrentVehicle());

			var kill = mission.GetCurrentTarget();
			Assert.IsType<Kill>(kill);
			Assert.Same(kill.Target(), ArrowTarget());
			Assert.Equal(0f, kill.Target().GetComponent<Collider>().bounds.min.y, 2);
			var life = kill.Target().GetComponent<LifeControl>();
			int money = PlayerController.I.ControlCurrency.Money;
			// The player shoots the target with the pistol: aim, the target in the crosshair on the ground, the attack button.
			PlayerController.I.ControlWeapon.AddWeaponAmmo(WeaponsKinds.G_17, 20);
			PlayerController.I.ControlWeapon.SetCurrentWeapon(WeaponsKinds.G_17);
			Frames(5);
			Press(HudArea.GamePanel.CharacterPanel.ControlButtons);
			Frames(2);
			var cam = Camera.main.transform;
			var at = cam.position + cam.forward * 18f;
			kill.Target().position = new Vector3(at.x, 0f, at.z);
			var attack = (UIPointerDownUpElements)typeof(ButtonAttack).GetField("Button", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(HudArea.GamePanel.CharacterPanel.ButtonAttack);
			attack.Click(ButtonAttack.Char, true);
			for (int i = 0; i < 300 && life.Lived; i++) Frames(1);
			attack.Click(ButtonAttack.Char, false);
			Assert.False(life.Lived);
			Assert.True(MissionsArea.CompletedPanel.IsActive);
			Assert.Equal(money + 100, PlayerController.I.ControlCurrency.Money);
			Assert.Null(ArrowTarget());
			Click(MissionsArea.CompletedPanel, "Close");
			Assert.False(MissionsArea.CompletedPanel.gameObject.activeSelf);
			Frames(30);
			Assert.True(PlayerPrefs.HasKey("COMPLETE_MISSIONM1"));
			Assert.Equal("Mission_2(Clone)", Find<WholeMissionControllerSpawner>().name);
		}

		[Fact]
		public void TheCutSceneCameraKeepsLookingAtWhatItShows()
		{
			StaticData.LoadPlayerData();
			Load(GameScenes.Game);
			VehiclesArea.Traffic.enabled = false;
			Frames(5);
			Walk(GameObject.Find("Partner(Clone)"));

			// The cut-scene's first point looks at the car for a second; the camera stays turned to the car meanwhile.
			var cutScene = GameObject.Find("CutSceneCamera").GetComponent<Camera>();
			var showCar = Find<CameraEffectCutScene>().transform.Find("ShowCar");
			Assert.True(cutScene.enabled);
			Frames(20);
			Assert.True(Vector3.Dot(cutScene.transform.forward, showCar.forward) > 0.9f);
		}

		[Fact]
		public void AStoryMissionFailedByDeathShowsTheFailPanelAndStartsAgainOnceThePlayerIsBack()
		{
			PlayerPrefs.SetString("COMPLETE_MISSIONM1", "1");
			LoadGame();
			var first = Find<WholeMissionControllerSpawner>();
			Assert.Equal("Mission_2(Clone)", first.name);
			var life = PlayerArea.Info.LifeControl;
			life.SetDamage(life.MaxHealth * 2f);
			Frames(2);
			Assert.True(MissionsArea.FailedPanel.IsActive);
			Assert.Equal("Mission failed", MissionsArea.FailedPanel.FailedText.text);
			Frames(30);
			Assert.True(first == null);
			Assert.False(MissionsArea.Story.HaveMission);

			var dialog = (UserMessages.UIUserDialogMessage)typeof(ManagerUserMessages).GetField("m_UIUserDialogMessagePanel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(HudArea.Messages);
			for (int i = 0; i < 300 && !dialog.gameObject.activeInHierarchy; i++) Frames(1);
			Press(dialog.GetComponentInChildren<UIPointerDownUpElements>(true));
			for (int i = 0; i < 300 && !life.Lived; i++) Frames(1);
			Frames(31);
			Assert.False(PlayerPrefs.HasKey("COMPLETE_MISSIONM2"));
			Assert.Equal("Mission_2(Clone)", Find<WholeMissionControllerSpawner>().name);
		}

		/// <summary>
		/// The tutorial scene played as a player plays it, from the first run's menu: fists in hand, close the moving
		/// splash and read the instruction (no story mission's dialog over it), walk to the weapon, tap the aim
		/// popup, press attack in the fire popup and hold it on each target till it dies, tap the gift (a touch), get in
		/// the tank (the ad check throws the player out again) by the car button and walk out of the hangar. A walk is a
		/// move of the player.
		/// </summary>
		[Fact]
		public void TheTutorialWalksItsStepsAndHandsThePistolAndTheNextStartGoesToTheGame()
		{
			Load((int)Scenes.Menu);
			Frames(40);
			var tutorial = MissionsArea.Tutorial.transform;
			var weapons = PlayerController.I.ControlWeapon;
			Assert.Equal(WeaponsKinds.Fists, weapons.CurrentTypeWeapon);
			Assert.False(weapons.GetAmmoInfo(WeaponsKinds.G_17).UnlimitAmmo);
			Press(Find<SplashTutorial>().transform.Find("Close").GetComponent<UIPointerDownUpElements>());
			Assert.Equal("GO AND TAKE  THE WEAPON", ScreenMessage.GetMessage());
			PlayerArea.Player.transform.position = tutorial.Find("Task_TakeWeapon/Zone").position;
			Frames(3);
			Press(GameMenu.MiscRoot.GetComponentInChildren<UIPointerDownUpElements>());
			Frames(40);
			// The aim popup turned the camera onto the first target's aim point; the second is then put in the line of fire, 5 m before the first one's wreck.
			var targets = tutorial.GetComponentsInChildren<VehicleLifeControl>();
			Vector3 spot = targets[0].transform.position;
			foreach (var target in targets)
			{
				if (target != targets[0]) target.transform.position = spot + new Vector3(0f, 0f, -5f);
				UIGamePanel.I.CharacterPanel.ButtonAttack.Click(0, true);
				for (int i = 0; i < 200 && target.Lived; i++) Frames(1);
				UIGamePanel.I.CharacterPanel.ButtonAttack.Click(0, false);
				Assert.False(target.Lived);
			}
			Frames(30);
			var box = tutorial.GetComponentInChildren<GiftBoxContainer>();
			Engine.PressTouch(0, Camera.main.WorldToScreenPoint(box.Collider.bounds.center));
			Frames(1);
			Engine.ReleaseTouch(0);
			Frames(2);
			// Beside the tank, the car button: the first tap lowers the aimed pistol (aiming blocks getting in), the
			// second walks the player to the door.
			var tank = tutorial.Find("TankSpawner").GetComponentInChildren<VehicleInfo>();
			PlayerArea.Player.transform.position = tank.transform.position + new Vector3(2f, 0f, 0f);
			Frames(20);
			var carButton = HudArea.GamePanel.CEB.Button;
			var touch = new PointerEventData { position = carButton.transform.Find("Button0").position };
			for (int i = 0; i < 2; i++)
			{
				((IPointerDownHandler)carButton).OnPointerDown(touch);
				((IPointerUpHandler)carButton).OnPointerUp(touch);
				Frames(30);
			}
			TapMessageOk();
			Frames(10);
			PlayerArea.Player.transform.position = tutorial.Find("Task_LeaveHangar/Zone").position;
			Frames(3);

			var lines = UserAnalytics.SentMessages.Where(m => m.StartsWith("<Tutor>")).Select(m => m.Substring(8).Split(new[] { " через", " (", ">" }, StringSplitOptions.None)[0]).ToList();
			var expected = new[]
			{
				"Миссия началась", "Тутор передвижения включился", "Подобрал оружие", "Начал стрелять",
				"Начал стрелять по первой цели", "Уничтожил первую цель", "Начал стрелять по второй цели", "Уничтожил вторую цель",
				"Открыл подарок", "Попытка сесть в танк", "Покинул ангар пешком", "Миссия завершилась"
			};
			// The channel keeps the lines of earlier tests too: this run's lines begin at the last start.
			Assert.Equal(expected, lines.Skip(lines.LastIndexOf(expected[0])));
			Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
			Assert.True(weapons.GetAmmoInfo(WeaponsKinds.G_17).UnlimitAmmo);

			Load((int)Scenes.Menu);
			for (int i = 0; i < 100 && SceneManager.GetActiveScene().buildIndex == (int)Scenes.Menu; i++) Frames(1);
			Assert.Equal(GameScenes.Game, SceneManager.GetActiveScene().buildIndex);
		}

		[Fact]
		public void StoryChainStartsNoMissionOnceEveryMissionIsSavedComplete()
		{
			foreach (var id in MissionsArea.MissionIDs) PlayerPrefs.SetString("COMPLETE_MISSION" + id, "1");
			LoadParts(true);
			Frames(3);
			Assert.True(MissionsArea.Story.IsFullMissionsComplete);
			Assert.False(MissionsArea.Story.HaveMission);
			Assert.Null(Find<WholeMissionControllerSpawner>());
		}
	}
}
