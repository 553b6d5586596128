// The start: the world's doors and gates (WorldDoorController, the "Hangar" gate, the garage door), the ground
// (ControllerTerrain over mesh colliders), FindFreeArea, culling by distance (DisableRenderOnDistance with its baked
// renderers), city ambience, the checkpoint race course and the mobile phone, built in the game scene.
using System;
using System.Reflection;
using Doors;
using OptimizeOnDistance;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Host
{
	public static class MiscArea
	{
		public const string HangarId = "Hangar";

		/// <summary>The static city blocks whose renderers DisableRenderOnDistance switches by distance.</summary>
		public static Renderer[] CityBlocks;
		/// <summary>The foot of the hill tile of the mesh terrain.</summary>
		public static readonly Vector3 HillCenter = new Vector3(300f, 0f, 300f);

		private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>Builds this area's part of the game scene (scene 2; the tutorial scene 3 holds it too).</summary>
		public static void Build(GameWorld world)
		{
			Doors();
			Ground();
			FreeArea();
			RenderDistance();
			Course();
			Phone(world.Canvas);
			// The ambience reads PlayerController.I from OnEnable and OnDisable: built once the player is in the scene (a scene's
			// objects wake after the whole scene is built, so PlayerController.I is not set yet here), under the player
			// controller's root, so that an unloading scene disables it before the controller is destroyed.
			if (PlayerArea.Controller != null) Ambience(PlayerArea.Controller.transform.parent);
		}

		/// <summary>WorldDoorController, the hangar gate (one leaf that slides up 4 m, with a blocking collider).</summary>
		public static void Doors()
		{
			Host.Build.Add<WorldDoorController>("WorldDoorController", null);

			var hangar = Host.Build.Go("HangarGate");
			hangar.transform.position = new Vector3(-40f, 0f, 40f);
			var leaf = Host.Build.Go("Leaf", hangar.transform);
			var block = Host.Build.Add<BoxCollider>(leaf);
			block.size = new Vector3(8f, 4f, 0.5f);
			block.center = new Vector3(0f, 2f, 0f);
			var gate = Host.Build.Add<GateControl>(hangar);
			Host.Build.Set(gate, "m_DoorId", HangarId);
			var doorType = typeof(GateControl).GetNestedType("Door", BindingFlags.NonPublic);
			var door = Activator.CreateInstance(doorType);
			doorType.GetField("name").SetValue(door, "Leaf");
			doorType.GetField("doorTR").SetValue(door, leaf.transform);
			doorType.GetField("BlockCollider").SetValue(door, block);
			doorType.GetField("usePos").SetValue(door, true);
			doorType.GetField("openClosePos").SetValue(door, OpenClose(doorType.GetField("openClosePos").FieldType, new Vector3(0f, 4f, 0f), Vector3.zero));
			var doors = Array.CreateInstance(doorType, 1);
			doors.SetValue(door, 0);
			Host.Build.Set(gate, "m_Doors", doors);
		}

		/// <summary>ControllerTerrain over the mesh terrain: the city's ground tile, flat at y = 0, with one hill tile (its top at y = 3) out of town.</summary>
		public static void Ground()
		{
			var terrain = Host.Build.Go("Terrain");
			var ground = Host.Build.Add<BoxCollider>(Host.Build.Go("Ground", terrain.transform));
			ground.size = new Vector3(2000f, 10f, 2000f);
			ground.center = new Vector3(0f, -5f, 0f);
			var hill = Host.Build.Go("Hill", terrain.transform);
			hill.transform.position = HillCenter;
			var box = Host.Build.Add<BoxCollider>(hill);
			box.size = new Vector3(200f, 3f, 200f);
			box.center = new Vector3(0f, 1.5f, 0f);
			var go = Host.Build.Go("ControllerTerrain");
			go.SetActive(false);
			var controller = Host.Build.Add<ControllerTerrain>(go);
			var typeField = typeof(ControllerTerrain).GetField("m_TypeTerrain", Fields);
			typeField.SetValue(controller, Enum.Parse(typeField.FieldType, "Meshs"));
			Host.Build.Set(controller, "MeshTerrainParent", terrain.transform);
			go.SetActive(true);
		}

		/// <summary>FindFreeArea, with one roof target: a station on the roof of the city's first block (30, 0, 30) and the trigger box that tells it is free.</summary>
		public static FindFreeArea FreeArea()
		{
			var area = Host.Build.Add<FindFreeArea>("FindFreeArea", null);
			var station = Host.Build.Go("RoofStation", area.transform);
			station.transform.position = new Vector3(30f, 20f, 30f);
			var check = Host.Build.Add<BoxCollider>(station);
			check.isTrigger = true;
			check.size = new Vector3(12f, 4f, 12f);
			var target = Activator.CreateInstance(typeof(FindFreeArea).GetNestedType("BoxTarget", BindingFlags.NonPublic));
			Host.Build.Set(target, "Station", station.transform);
			Host.Build.Set(target, "TriggerCheck", check);
			var targets = Array.CreateInstance(target.GetType(), 1);
			targets.SetValue(target, 0);
			return Host.Build.Set(area, "m_RoofBuildingTargets", targets);
		}

		/// <summary>DisableRenderOnDistance with the city blocks baked into its list (what the level's bake leaves in objs).</summary>
		public static void RenderDistance()
		{
			var city = Host.Build.Go("City");
			var positions = new[] { new Vector3(30f, 0f, 30f), new Vector3(250f, 0f, 0f), new Vector3(0f, 0f, -600f) };
			CityBlocks = new Renderer[positions.Length];
			var baked = new RenderData[positions.Length];
			for (int i = 0; i < positions.Length; i++)
			{
				var block = Host.Build.Go("Block" + i, city.transform);
				block.transform.position = positions[i];
				Host.Build.Add<MeshFilter>(block);
				CityBlocks[i] = Host.Build.Add<MeshRenderer>(block);
				baked[i] = new RenderData
				{
					Renderer = CityBlocks[i],
					GO = block,
					IsStatic = true,
					StaticPosition = positions[i],
					SqrDistance = RenderOnDistance.DefaultRenderSqrDistance * 4f,
					CurSqrDist = RenderOnDistance.DefaultRenderSqrDistance * 4f,
					isRenderer = 1
				};
			}
			var go = Host.Build.Go("DisableRenderOnDistance");
			go.SetActive(false);
			var culling = Host.Build.Add<DisableRenderOnDistance>(go);
			Host.Build.Set(culling, "objs", baked);
			go.SetActive(true);
		}

		/// <summary>The race courses: CheckpointsCars over two courses of three trigger-zone checkpoints.</summary>
		public static CheckpointsCars Course()
		{
			var go = Host.Build.Go("CheckpointsCars");
			go.SetActive(false);
			for (int c = 0; c < 2; c++)
			{
				var course = Host.Build.Go("Course" + c, go.transform);
				for (int p = 0; p < 3; p++)
				{
					var point = Host.Build.Go("Checkpoint" + p, course.transform);
					point.transform.position = new Vector3(100f * c, 0f, 60f + 50f * p);
					var trigger = Host.Build.Add<BoxCollider>(point);
					trigger.isTrigger = true;
					trigger.size = new Vector3(10f, 4f, 2f);
					Host.Build.Add<TriggerZone>(point);
				}
			}
			var checkpoints = Host.Build.Add<CheckpointsCars>(go);
			go.SetActive(true);
			return checkpoints;
		}

		/// <summary>The phone: MobilePhoneControl with its ring and MobilePhoneUI (panel, caller name, answer button).</summary>
		public static MobilePhoneControl Phone(Transform canvas)
		{
			var uiGo = Host.Build.Ui("MobilePhoneUI", canvas);
			uiGo.SetActive(false);
			Host.Build.Add<AudioSource>(uiGo);
			var panel = Host.Build.Ui("Panel", uiGo.transform);
			var name = GameScenes.Ui<Text>("CallerName", panel.transform);
			var buttons = Host.Build.Add<UIPointerDownUpElements>(panel);
			var answer = GameScenes.Ui<Image>("Answer", panel.transform);
			answer.rectTransform.sizeDelta = new Vector2(200f, 80f);
			Host.Build.Set(buttons, "m_Buttons", new[] { new UIPointerDownUpElements.ButtonElement { ID = 0, Info = new UIButtonInfoBase { TriggerTarget = answer, Image = answer } } });
			var ui = Host.Build.Add<MobilePhoneUI>(uiGo);
			Host.Build.Set(ui, "MobilePhonePanel", panel);
			Host.Build.Set(ui, "CallerNameText", name);
			Host.Build.Set(ui, "Buttons", buttons);
			uiGo.SetActive(true);

			var go = Host.Build.Go("MobilePhone");
			go.SetActive(false);
			Host.Build.Add<AudioSource>(go).clip = new AudioClip();
			var phone = Host.Build.Add<MobilePhoneControl>(go);
			Host.Build.Set(phone, "UI", ui);
			go.SetActive(true);
			return phone;
		}

		/// <summary>The looped 2D city sound.</summary>
		public static EnvironmentSoundComponent Ambience(Transform parent)
		{
			var go = Host.Build.Go("EnvironmentSound", parent);
			go.SetActive(false);
			var sound = Host.Build.Add<EnvironmentSoundComponent>(go);
			Host.Build.Set(sound, "citySoundsClip", new AudioClip());
			go.SetActive(true);
			return sound;
		}

		private static object OpenClose(Type type, Vector3 open, Vector3 close)
		{
			var value = Activator.CreateInstance(type);
			type.GetField("open").SetValue(value, open);
			type.GetField("close").SetValue(value, close);
			return value;
		}
	}
}
