// The start: pedestrians and police, built in the game scene.
using System.Collections.Generic;
using MasterAI;
using PrilaVan;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
	public static class NpcArea
	{
		/// <summary>Where the lanes are laid out: a grid of pedestrian lanes around this point (the player's start).</summary>
		public static Vector3 Center = Vector3.zero;

		/// <summary>Half the size of the lane grid and the spacing of its lanes and points.</summary>
		public const float HalfSize = 120f, LaneStep = 20f, PointStep = 5f;

		public const string TownspersonPath = "Prefab/AIUnit";
		public const string CopPath = "NPC/Prefabs/Cop";
		public const string PoliceCarPath = "Vehicles/Cars/Game/Police Retro";

		/// <summary>The parts of the last built scene.</summary>
		public static GameObject Townsperson, Cop, PoliceCar;
		public static WalkerMetaController Walkers;
		public static ShootsController Shoots;
		public static MetaLanesController Lanes;
		public static ControllerMiscPolice Police;
		public static EventsHandlerPolice PoliceEvents;
		public static SoundPolice Siren;
		public static ControllerUIPolice PoliceUI;
		public static FMPoliceController Cops;
		public static FMPoliceTraffic PoliceCars;
		public static GroupAI Squad;

		/// <summary>Builds this area's part of the game scene (scene 2; the tutorial scene 3 holds it too).</summary>
		public static void Build(GameWorld world)
		{
			Townsperson = Build_Prefab(TownspersonPath, go => Human(go, false), true);
			Cop = Build_Prefab(CopPath, go => Human(go, true), false);

			Lanes = Host.Build.Add<MetaLanesController>("MetaLanesController", null);
			Lanes.lanes = LaneGrid(Center);

			Shoots = Host.Build.Add<ShootsController>("ShootsController", null);
			Walkers = Host.Build.Add<WalkerMetaController>("WalkerMetaController", null);
			Host.Build.Set(Walkers, "m_Prefabs", new List<GameObject> { Townsperson });

			// The police controller wakes before the handlers it hands itself to.
			var police = Host.Build.Go("ControllerMiscPolice");
			Police = Host.Build.Add<ControllerMiscPolice>(police);
			Host.Build.Set(Police, "m_TimersFindTargetAfterMissTarget", new float[] { 0f, 5f, 10f, 15f, 20f, 25f });
			PoliceEvents = Host.Build.Add<EventsHandlerPolice>("EventsHandlerPolice", police.transform);
			var siren = Host.Build.Go("SoundPolice", police.transform);
			var source = Host.Build.Add<AudioSource>(siren);
			source.clip = new AudioClip();
			source.loop = true;
			source.playOnAwake = false;
			Siren = Host.Build.Add<SoundPolice>(siren);
			Host.Build.Set(Siren, "source", source);
			PoliceUI = PoliceHud(world.Canvas);
			Host.Build.Set(Police, "m_EventsHandler", PoliceEvents);
			Host.Build.Set(Police, "m_Sound", Siren);
			Host.Build.Set(Police, "m_UI", PoliceUI);

			Cops = Host.Build.Add<FMPoliceController>("FMPoliceController", null);
			Host.Build.Set(Cops, "Type", FMPoliceController.PoliceWalkerType.Police);
			Host.Build.Set(Cops, "m_PolicePrefabs", new List<GameObject> { Cop });
			Host.Build.Set(Cops, "m_PoliceController", Police);
			Host.Build.Set(Cops, "m_CountPolicemanFromStars", new[] { 0, 2, 3, 4, 5, 6 });

			// Police cars on the roads (the vehicles area's lanes), each with a cop from the foot patrol's pool.
			PoliceCar = Host.Build.Prefab(PoliceCarPath, BuildPoliceCar);
			PoliceCars = Host.Build.Add<FMPoliceTraffic>("FMPoliceTraffic", null);
			Host.Build.Set(PoliceCars, "m_PolicePrefabs", new List<GameObject> { PoliceCar });
			Host.Build.Set(PoliceCars, "m_CountPoliceFromStars", new[] { 0, 0, 1, 1, 2, 2 });
			Host.Build.Set(PoliceCars, "m_PoliceController", Police);
			Host.Build.Set(PoliceCars, "m_Passangers", Cops);

			Squad = BuildSquad(Center + new Vector3(-60f, 0f, -60f), 3);
		}

		private static GameObject Build_Prefab(string path, System.Action<GameObject> build, bool register)
		{
			if (register) return Host.Build.Prefab(path, build);
			var go = StandIn.Engine.NewPrefab(path.Substring(path.LastIndexOf('/') + 1));
			StandIn.Engine.Load(() => build(go));
			return go;
		}

		/// <summary>A police car: a car as the vehicles area builds it, marked as police, with the siren.</summary>
		private static void BuildPoliceCar(GameObject go)
		{
			VehiclesArea.Car(go, CarsKinds.PoliceRetro, 700f);
			var details = go.GetComponent<GroundVehDetails>();
			details.Police = true;
			var siren = Host.Build.Add<AudioSource>(Host.Build.Go("Siren", go.transform));
			siren.playOnAwake = false;
			siren.loop = true;
			siren.clip = Art<AudioClip>("Siren");
			// the siren's map icon, shown while the siren is on
			var mapped = HudArea.Mapped(go, "PoliceCar", Maps.PriorityMapIcon.High);
			mapped.enabled = false;
			details.PoliceFlasher = new Flasher { Source = siren, MapObj = mapped };
		}

		/// <summary>A grid of straight pedestrian lanes (along x and along z), linked end to end to the lane beside them.</summary>
		public static LaneController[] LaneGrid(Vector3 center)
		{
			var lanes = new List<LaneController>();
			int count = (int)(2f * HalfSize / PointStep) + 1;
			for (float offset = -HalfSize; offset <= HalfSize; offset += LaneStep)
			{
				for (int axis = 0; axis < 2; axis++)
				{
					var points = new Vector3[count];
					for (int i = 0; i < count; i++)
					{
						float along = -HalfSize + i * PointStep;
						points[i] = center + (axis == 0 ? new Vector3(along, 0f, offset) : new Vector3(offset, 0f, along));
					}
					lanes.Add(new LaneController { points = points, CountPoints = (short)count, ID = lanes.Count });
				}
			}
			for (int i = 0; i < lanes.Count; i++)
			{
				int other = (i + 2) % lanes.Count;
				lanes[i].lanesFromEnd = new[] { new LaneController.LaneToLane { NumTargetLane = (short)other, NumTargetPoint = (short)(count - 1) } };
				lanes[i].lanesFromStart = new[] { new LaneController.LaneToLane { NumTargetLane = (short)other, NumTargetPoint = 0 } };
			}
			return lanes.ToArray();
		}

		/// <summary>A human NPC as its prefab holds it: body, life, movement, AI and (for a townsperson) the lane walker and the townsperson logic.</summary>
		public static GameObject Human(GameObject go, bool cop, bool townsperson = true)
		{
			go.tag = "Untagged";
			var anim = Host.Build.Add<Animator>(go);
			anim.avatar = new Avatar();
			anim.runtimeAnimatorController = new AnimatorOverrideController(PlayerArea.CharacterAnimatorController());
			var rb = Host.Build.Add<Rigidbody>(go);
			rb.isKinematic = false;
			var cld = Host.Build.Add<CapsuleCollider>(go);
			cld.height = 1.8f;
			cld.radius = 0.3f;
			cld.center = new Vector3(0f, 0.9f, 0f);
			Transform spine, chest;
			Skeleton(go.transform, out spine, out chest);
			var body = Host.Build.Add<SkinnedMeshRenderer>("Body", go.transform);
			// the body's box, the size of the collider, as the model's mesh gives it
			body.sharedMesh = new Mesh { bounds = new Bounds(cld.center, new Vector3(0.6f, 1.8f, 0.6f)) };
			body.sharedMaterial = new Material((Shader)null);
			Host.Build.Add<NavMeshAgent>(go);
			Host.Build.Set(Host.Build.Add<CharacterInfo>(go), "m_CanTargetable", TargetableOptions.TargetableWithHPBar);
			Host.Build.Add<LifeControl>(go);
			Host.Build.Add<ThirdPersonCharacter>(go);
			var ik = Host.Build.Add<IKController>(go);
			if (ik.AimIK == null) ik.AimIK = new AnimationIK.IKAim();
			Host.Build.Set(ik.AimIK, "m_Spine", spine);
			Host.Build.Set(ik.AimIK, "m_Chest", chest);
			Host.Build.Add<CharacterAnimatorWrapper>(go);
			var ai = Host.Build.Add<ImprovedAICharacterControl>(go);
			ai.Agent = go.GetComponent<NavMeshAgent>();
			ai.Character = go.GetComponent<CharacterInfo>();
			Host.Build.Add<CharacterVehicleControl>(go);
			Host.Build.Add<CharacterCombat>(go);
			Host.Build.Add<CharacterInventory>(go);
			Host.Build.Add<CharacterEffectReceiver>(go);
			var character = Host.Build.Add<Character>(go);
			// a cop's map icon (Character shows it while the police hunt the player)
			if (cop) Host.Build.Set(character, "MapObj", HudArea.Mapped(go, "Cop", Maps.PriorityMapIcon.High));
			var audio = Host.Build.Add<AudioSource>(go);
			audio.playOnAwake = false;
			Host.Build.Add<CharacterSoundControl>(go);
			if (!townsperson) return go;
			var main = Host.Build.Add<NPC_AI_Main>(go);
			main.npc_AI_LifeForm = NPC_AI_MLifeForm.Human;
			main.npc_AI_Occupation = cop ? NPC_AI_MOccupation.Cop : NPC_AI_MOccupation.Townspeople;
			main.npc_AI_RandomBehaviorOnStart = !cop;
			main.npc_AI_RandomVoiceOnStart = true;
			main.npc_AudioSource = audio;
			main.AI_Created = true;
			var ctrl = Host.Build.Add<NPC_HumanAI_Controller>(go);
			if (cop) ctrl.fearPoints = AI_NPC_FearPoints.Fear_Never;
			Host.Build.Add<WalkerController>(go);
			Host.Build.Add<NPC_HumanAI_Townspeople>(go);
			if (cop) return go;
			// A pedestrian's loot: 10 to 29 money, dropped once on death, laid back on its revival.
			var drop = Host.Build.Add<CharacterDropOnDeath>(go);
			Host.Build.Set(drop, "canDrop", true);
			Host.Build.Set(drop, "clearAfterDrop", true);
			Host.Build.Set(drop, "dropOnDeath", true);
			Host.Build.Set(drop, "defaultOnResurrect", true);
			Host.Build.Set(drop, "defaultDrop", new[] { new CharacterDropInfo(CharacterDropType.Money, 10, 20) });
			return go;
		}

		/// <summary>The humanoid bones the game asks the animator for, with the hit limbs on the head and chest.</summary>
		private static void Skeleton(Transform root, out Transform spine, out Transform chest)
		{
			var hips = Bone(root, HumanBodyBones.Hips, new Vector3(0f, 1f, 0f));
			spine = Bone(hips, HumanBodyBones.Spine, new Vector3(0f, 0.1f, 0f));
			chest = Bone(spine, HumanBodyBones.Chest, new Vector3(0f, 0.25f, 0f));
			var neck = Bone(chest, HumanBodyBones.Neck, new Vector3(0f, 0.25f, 0f));
			var head = Bone(neck, HumanBodyBones.Head, new Vector3(0f, 0.1f, 0f));
			foreach (var side in new[] { -1f, 1f })
			{
				bool left = side < 0f;
				var shoulder = Bone(chest, left ? HumanBodyBones.LeftShoulder : HumanBodyBones.RightShoulder, new Vector3(0.15f * side, 0.2f, 0f));
				var upper = Bone(shoulder, left ? HumanBodyBones.LeftUpperArm : HumanBodyBones.RightUpperArm, new Vector3(0.1f * side, 0f, 0f));
				var lower = Bone(upper, left ? HumanBodyBones.LeftLowerArm : HumanBodyBones.RightLowerArm, new Vector3(0.25f * side, 0f, 0f));
				Bone(lower, left ? HumanBodyBones.LeftHand : HumanBodyBones.RightHand, new Vector3(0.25f * side, 0f, 0f));
			}
			Limb(head, TypeCharacterLimb.Head);
			Limb(chest, TypeCharacterLimb.Body);
		}

		private static Transform Bone(Transform parent, HumanBodyBones bone, Vector3 local)
		{
			var go = Host.Build.Go(bone.ToString(), parent);
			go.transform.localPosition = local;
			return go.transform;
		}

		private static void Limb(Transform bone, TypeCharacterLimb type)
		{
			var box = Host.Build.Add<BoxCollider>(bone.gameObject);
			box.size = new Vector3(0.4f, 0.4f, 0.4f);
			var limb = Host.Build.Add<CharacterLimb>(bone.gameObject);
			limb.Limb = type;
		}

		/// <summary>The wanted-level HUD: five star icons that flash while the police miss the player.</summary>
		private static ControllerUIPolice PoliceHud(Transform canvas)
		{
			var go = Host.Build.Ui("PoliceUI", canvas);
			var starsGo = Host.Build.Ui("Stars", go.transform);
			for (int i = 0; i < 5; i++)
			{
				var icon = Host.Build.Ui(UISpritesDraw.NameSprite, starsGo.transform);
				var image = Host.Build.Add<Image>(icon);
				var anim = Host.Build.Add<AnimationsInCanvas>(icon);
				anim.Target = image;
				anim.TA = AnimationsInCanvas.TypeAnimation.FlashAlpha;
				anim.SpeedPlayAnim = 1f;
			}
			var stars = Host.Build.Add<UIPoliceStars>(starsGo);
			stars.OnSprite = Art<Sprite>("StarOn");
			stars.OffSprite = Art<Sprite>("StarOff");
			var ui = Host.Build.Add<ControllerUIPolice>(go);
			ui.Stars = stars;
			return ui;
		}

		/// <summary>A blank art asset, made as the engine's loader makes one.</summary>
		private static T Art<T>(string name) where T : Object
		{
			var art = (T)System.Activator.CreateInstance(typeof(T), true);
			art.name = name;
			return art;
		}

		/// <summary>A squad of armed men led by the first (rank 0), kept in formation by GroupAI.</summary>
		private static GroupAI BuildSquad(Vector3 at, int count)
		{
			var group = Host.Build.Add<GroupAI>("Squad", null);
			var members = new List<MemberAI>();
			for (int i = 0; i < count; i++)
			{
				var man = Human(Host.Build.Go("SquadMember" + i, group.transform), false, false);
				man.transform.position = at + new Vector3(3f * i, 0f, 0f);
				var member = Host.Build.Add<MemberAI>(man);
				Host.Build.Set(member, "m_Rank", i);
				members.Add(member);
			}
			Host.Build.Set(group, "m_Members", members);
			Host.Build.Set(group, "m_GroupType", "Squad");
			return group;
		}
	}
}
