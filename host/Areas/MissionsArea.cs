// The start: story missions, dialogs and side jobs (issue 7), built in the game scene.
using System;
using System.Collections.Generic;
using System.Reflection;
using PrilaVan;
using SOLTAZO;
using UnityEngine;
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

		/// <summary>Builds this area's part of the game scene (scene 2; the tutorial scene 3 holds it too).</summary>
		public static void Build(GameWorld world)
		{
			BuildTimers();
			BuildDialogs(world);
			BuildMissionPanels(world);
			BuildCheckPointArrow(world);
			BuildStory();
			BuildQuestGiver(world);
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
			var skip = GameScenes.Ui<UIPointerDownUpElements>("Skip", macroGo.transform);
			macroGo.SetActive(false);
			MacroDialog = Host.Build.Add<UIPanelMacroDialog>(macroGo);
			MacroDialog.Text = macroText;
			MacroDialog.Icon = macroIcon;
			MacroDialog.SkipButton = skip;

			var miniGo = Host.Build.Ui("MiniDialog", world.Canvas);
			var miniText = GameScenes.Ui<Text>("Text", miniGo.transform);
			miniGo.SetActive(false);
			MiniDialog = Host.Build.Add<UIPanelMiniDialog>(miniGo);
			MiniDialog.Text = miniText;

			var go = Host.Build.Go("DialogViewer");
			go.SetActive(false);
			Dialogs = Host.Build.Add<DialogViewer>(go);
			Host.Build.Set(Dialogs, "m_MacroDialog", MacroDialog);
			Host.Build.Set(Dialogs, "m_MiniDialog", MiniDialog);
			go.SetActive(true);
			return Dialogs;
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

			var fail = Host.Build.Ui("MissionFailed", world.Canvas);
			var failText = GameScenes.Ui<Text>("Text", fail.transform);
			fail.SetActive(false);
			FailedPanel = Host.Build.Add<UIMissionFailedInfo>(fail);
			FailedPanel.FailedText = failText;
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
			for (int i = 0; i < MissionPaths.Length; i++)
			{
				int index = i;
				Host.Build.Prefab(MissionPaths[i], p => MissionPrefab(p, index));
			}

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
		/// A story mission: WholeMissionControllerSpawner with one part (SubMission) whose mission is the player's
		/// waypoint mission: reach a point, then kill a target. The mission's dialogs are MissionsDialogs mission 0.
		/// </summary>
		private static void MissionPrefab(GameObject root, int index)
		{
			var spawner = Host.Build.Add<WholeMissionControllerSpawner>(root);

			var part = Host.Build.Add<SubMission>("Part_1", root.transform);
			part.MissionRespawnPoint = Host.Build.Go("RespawnPoint", part.transform).transform;
			part.MissionRespawnPoint.position = new Vector3(0f, 0f, 0f);

			var missionGo = Host.Build.Go("Mission", part.transform);
			missionGo.SetActive(false);
			var mission = Host.Build.Add<BotPlayerMission>(missionGo);
			var point = Host.Build.Add<Destination>("Point", missionGo.transform);
			point.transform.position = new Vector3(20f + 10f * index, 0f, 30f);
			var targetGo = Host.Build.Go("Target", missionGo.transform);
			targetGo.transform.position = new Vector3(40f, 0f, 40f);
			Host.Build.Add<LifeControl>(targetGo);
			var kill = Host.Build.Add<Kill>("KillTarget", missionGo.transform);
			kill.SetTarget(targetGo.transform);
			Host.Build.Set(mission, "m_Tasks", new List<SimpleWaypoint> { point, kill });
			part.Mission = mission;

			Host.Build.Set(spawner, "m_SubMissions", new[] { part });
			Host.Build.Set(spawner, "m_DialogMission", index);
			Host.Build.Set(spawner, "m_BeginDialogs", new[] { 0 });
			Host.Build.Set(spawner, "m_FailText", "Mission failed");
			Host.Build.Set(spawner, "m_RewardCoins", 100 * (index + 1));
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
			Host.Build.Add<SOLTAZO_AD>(handlers);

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
				SOLTAZOMiniMissionList = new[] { SOLTAZOTypeMission.Survival }
			});
			return QuestGiver;
		}
	}
}
