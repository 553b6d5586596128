// The start: the player and the combat managers, built in the game scene.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class PlayerArea
	{
		/// <summary>The player's root object (CharacterInfo, Player and the character modules).</summary>
		public static GameObject Player;
		/// <summary>The player's CharacterInfo (the same as the game's Player.Info once it woke).</summary>
		public static CharacterInfo Info;
		public static PlayerController Controller;
		public static PlayerDeathController Death;
		public static DefaultRespawnPlayer Respawn;
		/// <summary>Where DefaultRespawnPlayer puts the player back.</summary>
		public static Transform RespawnPlace;
		public static ManagerProjectile Projectiles;
		public static ManagerHits Hits;

		/// <summary>Builds this area's part of the game scene (scene 2; the tutorial scene 3 holds it too).</summary>
		public static void Build(GameWorld world)
		{
			Prefabs();
			Managers();
			Character();
			Controllers(world);
		}

		// ---- the player character ----

		/// <summary>The player's character: built inactive so every module is on it before CharacterInfo wakes, as a scene object is.</summary>
		private static void Character()
		{
			var go = Host.Build.Go("Player");
			go.SetActive(false);
			// off the road: the lanes run at z = 0 and 4, bought vehicles stand at z = -3.75 and 7.75
			go.transform.position = new Vector3(0f, 0f, -10f);
			go.tag = "Player";
			Info = Host.Build.Add<CharacterInfo>(go);
			var anim = Host.Build.Add<Animator>(go);
			anim.avatar = new Avatar();
			anim.runtimeAnimatorController = new AnimatorOverrideController(CharacterAnimatorController());
			Host.Build.Add<Rigidbody>(go);
			var cld = Host.Build.Add<CapsuleCollider>(go);
			cld.height = 1.8f;
			cld.radius = 0.3f;
			cld.center = new Vector3(0f, 0.9f, 0f);
			Skeleton(go.transform);
			var mesh = Host.Build.Add<SkinnedMeshRenderer>("Body", go.transform);
			mesh.sharedMesh = new Mesh();
			mesh.sharedMaterial = new Material((Shader)null);

			Host.Build.Add<LifeControl>(go);
			Host.Build.Add<CharacterAnimatorWrapper>(go);
			Host.Build.Add<IKController>(go);
			Host.Build.Add<ThirdPersonCharacter>(go);
			var agent = Host.Build.Add<UnityEngine.AI.NavMeshAgent>(go);
			var ai = Host.Build.Add<ImprovedAICharacterControl>(go);
			ai.Character = Info;
			ai.Agent = agent;
			Host.Build.Add<CharacterVehicleControl>(go);
			Host.Build.Add<global::Character>(go);
			Host.Build.Add<CharacterCombat>(go);
			Host.Build.Add<CharacterInventory>(go);
			Host.Build.Add<CharacterEffectReceiver>(go);
			Host.Build.Add<global::Player>(go);
			Host.Build.Add<PrilaVan.GroupInterestingLevel>(go);
			Player = go;
		}

		/// <summary>The characters' animator controller (player and NPCs): the state events on the fall, get-up, attack and reload states, sent at the end of their clip.</summary>
		public static RuntimeAnimatorController CharacterAnimatorController()
		{
			var controller = new RuntimeAnimatorController();
			var ends = new[]
			{
				new { State = "Fall", Type = CharacterEventAnimator.FallState },
				new { State = CharAnimHashes.FallBack, Type = CharacterEventAnimator.FallState },
				new { State = CharAnimHashes.GetUp, Type = CharacterEventAnimator.GetUp },
				new { State = "Attack", Type = CharacterEventAnimator.Attack },
				new { State = "Reload", Type = CharacterEventAnimator.Reload },
			};
			foreach (var end in ends)
			{
				var events = controller.AddStateBehaviour<AnimatorStateEvents>(end.State);
				events.End = true;
				events.Type = (int)end.Type;
				events.NormalTime = 1f;
			}
			return controller;
		}

		/// <summary>The humanoid bones the game asks the animator for, with the hit limbs on them.</summary>
		private static void Skeleton(Transform root)
		{
			var hips = Bone(root, HumanBodyBones.Hips, new Vector3(0f, 1f, 0f));
			var spine = Bone(hips, HumanBodyBones.Spine, new Vector3(0f, 0.1f, 0f));
			var chest = Bone(spine, HumanBodyBones.Chest, new Vector3(0f, 0.25f, 0f));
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

		// ---- the scene's controllers ----

		private static void Controllers(GameWorld world)
		{
			var root = Host.Build.Go("PlayerControllers");

			// the shots aim along the camera's view: its ray start and a point far ahead ride on the camera
			var fireStart = Host.Build.Go("FakeFireStartPos", world.Camera.transform);
			var aim = Host.Build.Go("FakeAimTarget", world.Camera.transform);
			aim.transform.localPosition = new Vector3(0f, 0f, 100f);
			var targetInfo = Host.Build.Add<ControllerTargetInfo>("ControllerTargetInfo", root.transform);
			var targetUi = GameScenes.Ui<UITargetInfo>("TargetInfo", world.Canvas);
			targetUi.InfoBar = GameScenes.Ui<UITargetInfoBar>("InfoBar", targetUi.transform);
			var health = GameScenes.Ui<UISlider>("Slider", targetUi.InfoBar.transform);
			health.Slider = GameScenes.Ui<Slider>("Bar", health.transform);
			Host.Build.Set(targetUi.InfoBar, "Slider", health);
			targetUi.AimBar = GameScenes.Ui<UIAimPanel>("AimBar", targetUi.transform);
			Host.Build.Set(targetUi.AimBar, "m_Aim1", AimScaling("Aim1", targetUi.AimBar.transform));
			Host.Build.Set(targetUi.AimBar, "m_Aim2", AimScaling("Aim2", targetUi.AimBar.transform));
			Host.Build.Set(targetUi.AimBar, "m_Aim3", Host.Build.Ui("Aim3", targetUi.AimBar.transform));
			Host.Build.Set(targetUi.AimBar, "m_AutoAimZone", Host.Build.Ui("AutoAimZone", targetUi.AimBar.transform).GetComponent<RectTransform>());
			targetInfo.UI = targetUi;
			Host.Build.Set(targetInfo, "m_HpBarInit", true);
			// the target under the crosshair: a ray along the view, taking a target by its hit limbs (triggers)
			var getTarget = Host.Build.Add<UserGetAimTarget>("GetTarget", root.transform);
			Host.Build.Set(getTarget, "target", fireStart.transform);
			Host.Build.Set(getTarget, "m_TargetInfo", targetInfo);
			Host.Build.Set(getTarget, "m_AimCastOptions", new PhysicsCastData { TypeCast = PhysicsCast.Ray, Trigger = QueryTriggerInteraction.Collide });

			var controller = Host.Build.Add<PlayerController>(Host.Build.Go("PlayerController", root.transform));
			controller.PlayerTarget = Info;
			Host.Build.Set(controller, "m_AddStartPackWeapons", new WeaponsKinds[0]);
			// the start pack (+50000 money and a kit of each kind on every start) is a test switch, off in the scene
			Host.Build.Set(controller, "AddInStartPack", false);
			Host.Build.Set(controller.LifeControl, "m_VisualDamagePanel", Host.Build.Ui("VisualDamagePanel", world.Canvas));
			var weapons = controller.ControlWeapon;
			Host.Build.Set(weapons, "m_TargetInfo", targetInfo);
			Host.Build.Set(weapons, "m_AimTargetControl", getTarget);
			Host.Build.Set(weapons, "m_FakeAimTarget", aim.transform);
			Host.Build.Set(weapons, "m_FakeFireStartPos", fireStart.transform);
			Controller = controller;

			var crosshairGo = Host.Build.Go("PlayerCrosshair", root.transform);
			Host.Build.Add<TargetCrosshair>(crosshairGo);
			var crosshair = Host.Build.Add<PlayerCrosshair>(crosshairGo);
			Host.Build.Set(crosshair, "m_AutoAimZone", Host.Build.Ui("AutoAimZone", world.Canvas).GetComponent<RectTransform>());

			var choose = Host.Build.Add<ChooseWeaponController>(Host.Build.Go("ChooseWeaponController", root.transform));
			var inGame = GameScenes.Ui<UIPanelChooseWeaponInGame>("ChooseWeaponInGame", world.Canvas);
			inGame.ButtonsChooseWeapon = HudArea.Buttons("ButtonsChooseWeapon", inGame.transform, inGame.Left, inGame.Right, inGame.Center);
			inGame.LabelCountAmmoInGame = GameScenes.Ui<Text>("LabelCountAmmo", inGame.transform);
			var inPauseGo = Host.Build.Ui("ChooseWeaponInPause", world.Canvas);
			inPauseGo.SetActive(false);
			var inPause = Host.Build.Add<UIPanelChooseWeaponInPause>(inPauseGo);
			Host.Build.Set(choose, "UIPanelInGame", inGame);
			Host.Build.Set(choose, "UIPanelInPause", inPause);

			RespawnPlace = Host.Build.Go("PlayerRespawnPlace", root.transform).transform;
			RespawnPlace.position = new Vector3(10f, 0f, 10f);
			var respawn = Host.Build.Add<DefaultRespawnPlayer>(Host.Build.Go("DefaultRespawnPlayer", root.transform));
			Host.Build.Set(respawn, "m_PlayerRespawnPlace", RespawnPlace);
			var texts = new TempLocalization(3);
			Host.Build.Set(respawn, "m_Main", Text(respawn.transform, texts, "Main", "ВЫ ПОГИБЛИ", "YOU ARE DEAD"));
			Host.Build.Set(respawn, "m_Cancel", Text(respawn.transform, texts, "Cancel", "ВОЗРОДИТЬСЯ", "RESPAWN"));
			Host.Build.Set(respawn, "m_Accept", Text(respawn.transform, texts, "Accept", "ОЖИТЬ", "REVIVE"));
			Host.Build.Set(respawn, "m_Texts", texts);
			Host.Build.Set(respawn, "m_VisualDamagePanel", Host.Build.Ui("VisualDamagePanel", world.Canvas));
			Respawn = respawn;
			var death = Host.Build.Add<PlayerDeathController>(Host.Build.Go("PlayerDeathController", root.transform));
			Host.Build.Set(death, "m_DefaultRespawn", respawn);
			Death = death;

			Player.SetActive(true);
		}

		/// <summary>A dispersion reticle: its four corners (left, down, right, up) are its children.</summary>
		private static UIAimScaling AimScaling(string name, Transform parent)
		{
			var aim = GameScenes.Ui<UIAimScaling>(name, parent);
			foreach (var corner in new[] { "Left", "Down", "Right", "Up" })
				GameScenes.Ui<Image>(corner, aim.transform);
			return aim;
		}

		/// <summary>A key whose Russian and English strings the localization holds.</summary>
		private static MonoWrapString Text(Transform parent, TempLocalization texts, string key, string ru, string en)
		{
			texts.Add(key, ru, SystemLanguage.Russian);
			texts.Add(key, en, SystemLanguage.English);
			var text = Host.Build.Add<MonoWrapString>(key, parent);
			text.SetDefault(key);
			return text;
		}

		// ---- projectiles and hits ----

		private static void Managers()
		{
			var root = Host.Build.Go("Managers");
			var hits = Host.Build.Add<ManagerHits>("ManagerHits", root.transform);
			var projectiles = Host.Build.Add<ManagerProjectile>("ManagerProjectile", root.transform);
			var prefabs = new Projectile[System.Enum.GetValues(typeof(ProjectileType)).Length];
			prefabs[(int)ProjectileType.Bullet] = ProjectilePrefab<Bullet>("Bullet");
			prefabs[(int)ProjectileType.Shotgun] = ProjectilePrefab<Bullet>("Shotgun");
			prefabs[(int)ProjectileType.Rocket] = ProjectilePrefab<Rocket>("Rocket");
			prefabs[(int)ProjectileType.RocketTank] = ProjectilePrefab<RocketTank>("RocketTank");
			// The tank's shell casts a capsule between its two points (1 m above and below the shell, 2 m up at the
			// muzzle): 0.5 to 3.5 m above the ground, it meets a car, a bike or a man before the gun.
			Host.Build.Set(prefabs[(int)ProjectileType.RocketTank], "heightHit", 1f);
			Host.Build.Set(prefabs[(int)ProjectileType.RocketTank], "m_CastData", new PhysicsCastData { TypeCast = PhysicsCast.Capsule });
			prefabs[(int)ProjectileType.Grenade_lemon] = ProjectilePrefab<Grenade>("Grenade_lemon");
			prefabs[(int)ProjectileType.Grenade_holy] = ProjectilePrefab<Grenade>("Grenade_holy");
			Host.Build.Set(projectiles, "m_Prefabs", prefabs);
			var bind = Host.Build.Add<ManagerBindHitsAndProjectiles>("ManagerBindHitsAndProjectiles", root.transform);
			object info = new PriorityInfo();
			Host.Build.Set(info, "Use", true);
			Host.Build.Set(bind, "Info", info);
			Host.Build.Set(bind, "hits", hits);
			Host.Build.Set(bind, "projectiles", projectiles);
			Host.Build.Add<BulletHitPoolController>("BulletHitPoolController", root.transform);
			Host.Build.Add<ManagerEffects>("ManagerEffects", root.transform);
			Projectiles = projectiles;
			Hits = hits;
		}

		private static Projectile ProjectilePrefab<T>(string name) where T : Projectile
		{
			var go = StandIn.Engine.NewPrefab(name);
			T proj = null;
			StandIn.Engine.Load(() => proj = Host.Build.Add<T>(go));
			return proj;
		}

		// ---- prefabs Resources.Load asks for ----

		/// <summary>One game prefab per weapon of the catalogue on 'Weapons/Game/' + its name, the gun class by its subtype.</summary>
		private static void Prefabs()
		{
			foreach (WeaponData data in WeaponDataInit.Get())
			{
				foreach (var item in data.Items)
				{
					var full = (FullWeaponInfo)item;
					var subtype = (WeaponsSubTypes)data.ID;
					Host.Build.Prefab("Weapons/Game/" + full.Info.Name, go => Weapon(go, subtype));
				}
			}
			Clothes();
			Pickups();
		}

		/// <summary>One game prefab per cloth of the catalogue: a costume ('Clothes/Game/Body/') carries its body mesh and material, a head cloth ('Clothes/Game/Head/') is a plain model.</summary>
		private static void Clothes()
		{
			foreach (ClothKinds kind in System.Enum.GetValues(typeof(ClothKinds)))
			{
				var info = StaticDataObjects.Clothes.GetInfo<ClothInfo>((int)kind);
				if (info == null) continue;
				if (info.SlotType == ClothesSlotType.BODY)
					Host.Build.Prefab("Clothes/Game/Body/" + info.Name, go =>
					{
						var model = Host.Build.Add<ModelDataPrefab>(go);
						model.Mesh = new Mesh();
						model.Material = new Material((Shader)null);
					});
				else
					Host.Build.Prefab("Clothes/Game/Head/" + info.Name, go => Host.Build.Add<MeshRenderer>(go));
			}
		}

		/// <summary>The pickups' trigger zones ('Triggers/...') and the kit and money models ('Model/...') that PrefabsData loads.</summary>
		private static void Pickups()
		{
			foreach (var model in new[] { "Model/Kit/FirstAidKit", "Model/Kit/ArmorKit", "Model/Kit/RepairKit", "Model/Money" })
				Host.Build.Prefab(model, go => Host.Build.Add<MeshRenderer>(go));
			foreach (var zone in new[] { "Triggers/DefaultTriggerZone", "Triggers/DefaultPickup", "Triggers/KitPickup", "Triggers/WeaponPickup" })
				Host.Build.Prefab(zone, go =>
				{
					var sphere = Host.Build.Add<SphereCollider>(go);
					sphere.isTrigger = true;
					sphere.radius = 1f;
					Host.Build.Add<TriggerZone>(go);
				});
		}

		private static void Weapon(GameObject go, WeaponsSubTypes subtype)
		{
			var fire = Host.Build.Go("FirePoint", go.transform);
			fire.transform.localPosition = new Vector3(0f, 0f, 0.5f);
			switch (subtype)
			{
				case WeaponsSubTypes.FISTS:
				case WeaponsSubTypes.MELEE:
					Host.Build.Add<PropertiesWeaponFists>(go);
					return;
				case WeaponsSubTypes.GRENADE:
					Host.Build.Add<PropertiesGrenade>(go);
					break;
				case WeaponsSubTypes.MINIGUN:
					Host.Build.Add<ViewMinigun>(go);
					Host.Build.Add<PropertiesWeaponMinigun>(go);
					break;
				default:
					Host.Build.Add<ViewGun>(go);
					Host.Build.Add<PropertiesWeapon>(go);
					break;
			}
			var view = go.GetComponent<ViewGun>();
			if (view == null) return;
			Host.Build.Set(view, "AS", Host.Build.Add<AudioSource>(go));
			Host.Build.Set(view, "m_FirePoint", fire.transform);
			Host.Build.Set(view, "m_AimPoint", fire.transform);
		}
	}
}
