/*
 * Tests of the player in the game scene, each starting from a fresh load through LoadGame or
 * TakeAGun, since the singletons and the saved player data (StaticData.PD) carry over between
 * tests. A test waits a few frames for the player's Start to run, then drives him through HUD
 * buttons, the move joystick or direct calls on his controls, and checks his life, weapons,
 * clothes and the saved data. TakeAGun arms him and hands back the inner attack button, Press taps
 * a button id, and Explode sets off a temporary blast beside him and returns the health it took.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PlayerTests : PlayerTestBase
	{
		/// <summary>
		/// Read through the PlayerController singleton on each use, so it follows the instance of
		/// the latest load.
		/// </summary>
		private static PlayerWeaponControl Weapons { get { return PlayerController.I.ControlWeapon; } }

		/// <summary>
		/// A down and an up on the same id within one frame, as a tap; tests that hold a button
		/// call Click themselves with frames in between.
		/// </summary>
		private static void Press(UIPointerDownUpElements buttons, int id)
		{
			buttons.Click(id, true);
			buttons.Click(id, false);
		}

		[Fact]
		public void TheGameSceneHoldsThePlayerWithTheDefaultPistol()
		{
			LoadGame();
			// Three frames let the player's Start run before his state is read.
			Frames(3);
			Assert.Same(PlayerArea.Info, Player.Info);
			Assert.Equal((int)WeaponsKinds.G_17, Weapons.CurrentWeapon.TYPE);
			Assert.IsType<PropertiesWeapon>(PlayerArea.Info.CombatControl.Weapon);
		}

		[Fact]
		public void PickingAndSwitchingAWeaponIsSavedWithItsAmmo()
		{
			LoadGame();
			Frames(3);
			Weapons.AddWeaponAmmo(WeaponsKinds.Decider, 5);
			Weapons.SetCurrentWeapon(WeaponsKinds.Decider);
			Frames(2);
			// One switch updates the save: the current weapon, the opened flag set to 1 and the 5
			// rounds given.
			Assert.Equal((int)WeaponsKinds.Decider, StaticData.PD.CurrentWeapon);
			Assert.Equal(1, StaticData.PD.OpenedWeapons[(int)WeaponsKinds.Decider]);
			Assert.Equal(5, StaticData.PD.CountAmmoWeapons[(int)WeaponsKinds.Decider]);
			Assert.IsType<PropertiesWeapon>(PlayerArea.Info.CombatControl.Weapon);
			Assert.Equal((int)WeaponsKinds.Decider, PlayerArea.Info.CombatControl.CurrentTypeWeapon);
		}

		[Fact]
		public void TheChooserButtonsSwitchToTheNextAndThePreviousWeapon()
		{
			// TakeAGun leaves the launcher in hand beside the default pistol, so Left goes back to
			// the pistol and Right on to the launcher.
			TakeAGun();
			var chooser = HudArea.GamePanel.ChooseWeaponPanel;
			Press(chooser.ButtonsChooseWeapon, chooser.Left);
			Assert.Equal((int)WeaponsKinds.G_17, Weapons.CurrentWeapon.TYPE);
			Press(chooser.ButtonsChooseWeapon, chooser.Right);
			Assert.Equal((int)WeaponsKinds.Decider, Weapons.CurrentWeapon.TYPE);
		}

		/// <summary>The game scene with the gun (the launcher unless told) and 5 rounds in the player's hands and no traffic car driving into its line of fire; gives the attack button.</summary>
		private static UIPointerDownUpElements TakeAGun(WeaponsKinds gun = WeaponsKinds.Decider)
		{
			LoadGame();
			VehiclesArea.Traffic.enabled = false;
			Frames(3);
			Weapons.AddWeaponAmmo(gun, 5);
			Weapons.SetCurrentWeapon(gun);
			// Five frames for the weapon switch to settle before the button is used.
			Frames(5);
			// The element that takes the clicks is read from ButtonAttack's field named Button,
			// public or not; tests click it with ButtonAttack.Char as the id.
			return (UIPointerDownUpElements)typeof(ButtonAttack).GetField("Button", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(HudArea.GamePanel.CharacterPanel.ButtonAttack);
		}

		[Fact]
		public void FiringTheLauncherLaunchesARocketAndReloadRefillsTheClip()
		{
			var buttons = TakeAGun();
			var launched = 0;
			// Counts each projectile the player's projectiles raise through CreatedProjectile
			// while the button is held.
			PlayerArea.Projectiles.CreatedProjectile += p => launched++;
			buttons.Click(ButtonAttack.Char, true);
			Frames(30);
			buttons.Click(ButtonAttack.Char, false);
			Assert.Equal(1, launched);
			// One launch empties the launcher's clip and the reload (control button 3) puts one
			// round back: its clip holds one rocket here.
			Assert.Equal(0, Weapons.GetAmmoInfo(WeaponsKinds.Decider).CurCountAmmoInCage);
			Press(HudArea.GamePanel.CharacterPanel.ControlButtons, 3);
			Frames(120);
			Assert.Equal(1, Weapons.GetAmmoInfo(WeaponsKinds.Decider).CurCountAmmoInCage);
		}

		[Theory]
		[InlineData(WeaponsKinds.G_17, 91f, 4)] // a bullet: the pistol's 9 damage
		[InlineData(WeaponsKinds.Decider, 0f, 0)] // a rocket's blast kills it
		public void AShotHittingAPedestrianLowersItsHealthAndKillsItOnce(WeaponsKinds gun, float health, int clipLeft)
		{
			// For the pistol, one shot in 30 held frames leaves 4 of the 5 rounds and 91 health;
			// the rocket empties the clip and kills, so one death is expected only when health
			// ends at 0 or below.
			var buttons = TakeAGun(gun);
			// Button 0 turns aim on; two frames let the camera settle before its forward is read.
			Press(HudArea.GamePanel.CharacterPanel.ControlButtons, 0);
			Frames(2);
			// a pedestrian in the crosshair, out of the blast's reach of the player
			var cam = Camera.main.transform;
			// Whichever walker is found first, moved onto the ground 18 m ahead along the camera's
			// view.
			var npc = Object.FindObjectOfType<WalkerController>().GetComponent<LifeControl>();
			var at = cam.position + cam.forward * 18f;
			npc.transform.position = new Vector3(at.x, 0f, at.z);
			int deaths = 0;
			npc.AfterDeath += (s, a) => deaths++;
			buttons.Click(ButtonAttack.Char, true);
			Frames(30);
			buttons.Click(ButtonAttack.Char, false);
			Assert.Equal(clipLeft, Weapons.GetAmmoInfo(gun).CurCountAmmoInCage);
			Assert.Equal(health, npc.CurrentHealth);
			Assert.Equal(health <= 0f ? 1 : 0, deaths);
			// The player keeps full health: the pedestrian is beyond the blast's reach of him.
			Assert.Equal(PlayerArea.Info.LifeControl.MaxHealth, PlayerArea.Info.LifeControl.CurrentHealth);
		}

		[Fact]
		public void TheTargetsHealthBarShowsTheHealthOfAHitPedestrian()
		{
			var buttons = TakeAGun(WeaponsKinds.G_17);
			Press(HudArea.GamePanel.CharacterPanel.ControlButtons, 0);
			Frames(2);
			var cam = Camera.main.transform;
			var npc = Object.FindObjectOfType<WalkerController>().GetComponent<LifeControl>();
			var at = cam.position + cam.forward * 18f;
			buttons.Click(ButtonAttack.Char, true);
			// the pedestrian held in the crosshair till the shot hits it
			for (int i = 0; i < 60 && npc.CurrentHealth == npc.MaxHealth; i++)
			{
				npc.transform.position = new Vector3(at.x, 0f, at.z);
				Frames(1);
			}
			buttons.Click(ButtonAttack.Char, false);
			var bar = ControllerTargetInfo.I.UI.InfoBar;
			Assert.True(npc.CurrentHealth < npc.MaxHealth);
			Assert.True(bar.IsActive);
			// The bar's slider shows the health fraction to three places, e.g. 91 of 100 gives
			// 0.91.
			Assert.Equal(npc.CurrentHealth / npc.MaxHealth, bar.GetComponentInChildren<UnityEngine.UI.Slider>().value, 3);
		}

		[Fact]
		public void AutoAimTakesThePedestrianNearTheCrosshairAndAimsAtIt()
		{
			var buttons = TakeAGun(WeaponsKinds.G_17);
			// one pedestrian, 1.2 m off the crosshair
			var npc = Object.FindObjectOfType<WalkerController>().GetComponent<LifeControl>();
			// All other walkers are switched off so that auto aim has a single candidate.
			foreach (var other in Object.FindObjectsOfType<WalkerController>())
				if (other.gameObject != npc.gameObject) other.gameObject.SetActive(false);
			var cam = Camera.main.transform;
			// 15 m ahead and 1.2 m to the right of the crosshair's line.
			var at = cam.position + cam.forward * 15f + cam.right * 1.2f;
			npc.transform.position = new Vector3(at.x, 0f, at.z);
			buttons.Click(ButtonAttack.Char, true);
			Frames(2);
			// Two frames after the press the combat control has the pedestrian as its target and
			// its AimPoint child as the point to aim at.
			Assert.Same(npc.transform, PlayerArea.Info.CombatControl.Target);
			Assert.Same(npc.transform.FindAimTF("AimPoint"), PlayerArea.Info.CombatControl.AimTarget);
			// the camera turns to the pedestrian, level, and the pistol's shots along it hit
			for (int i = 0; i < 60 && npc.CurrentHealth == npc.MaxHealth; i++) Frames(1);
			buttons.Click(ButtonAttack.Char, false);
			Assert.True(npc.CurrentHealth < npc.MaxHealth);
			Assert.True(Vector3.Angle(cam.forward, npc.transform.FindAimTF("AimPoint").position - cam.position) < 2f);
		}

		[Fact]
		public void TheMoveJoystickWalksThePlayerAlongTheCameraForward()
		{
			LoadGame();
			Frames(3);
			var joy = JoysticksManager.CharacterMoveJoystick;
			// Touch id 1 pressed at (200, 200) and dragged to (200, 400), straight up the screen.
			var touch = new UnityEngine.EventSystems.PointerEventData() { pointerId = 1, position = new Vector2(200f, 200f) };
			var start = PlayerArea.Player.transform.position;
			joy.OnPointerDown(touch);
			touch.position = new Vector2(200f, 400f);
			joy.OnDrag(touch);
			Frames(10);
			// the stick's direction turned by the camera, on the ground
			var stick = joy.MotionDir;
			var cam = Camera.main.transform;
			// The stick's direction expressed in the camera's frame and flattened to the ground,
			// which the velocity, the facing and the walked path must each match within 10
			// degrees.
			var expected = cam.forward * stick.y + cam.right * stick.x;
			expected.y = 0f;
			var velocity = PlayerArea.Info.RB.velocity;
			Assert.True(stick.sqrMagnitude > 0.5f);
			Assert.True(Vector3.Angle(velocity, expected) < 10f, "velocity " + velocity + " expected " + expected);
			// Walking speed of 4, checked to one decimal place.
			Assert.Equal(4f, velocity.magnitude, 1);
			Assert.True(Vector3.Angle(PlayerArea.Player.transform.forward, expected) < 10f);
			var walked = PlayerArea.Player.transform.position - start;
			Assert.True(walked.magnitude > 0.5f && Vector3.Angle(walked, expected) < 10f, "walked " + walked);
			joy.OnPointerUp(touch);
		}

		[Fact]
		public void CrouchJumpAndFallBackChangeTheCharacterState()
		{
			LoadGame();
			Frames(3);
			var move = PlayerArea.Info.MoveControl;
			var buttons = HudArea.GamePanel.CharacterPanel.ControlButtons;
			float height = PlayerArea.Info.CLD.height;
			// Button 1 crouches and halves the collider's height; button 2 jumps, ends the crouch
			// and gives the full height back.
			Press(buttons, 1);
			Assert.True(move.IsCrouch);
			Assert.Equal(height / 2f, PlayerArea.Info.CLD.height, 3);
			Press(buttons, 2);
			Assert.False(move.IsCrouch);
			Assert.True(move.IsJump);
			Assert.Equal(height, PlayerArea.Info.CLD.height, 3);

			int falls = 0, getUps = 0;
			// Counters for the fall and get-up events, subscribed before the fall starts so each
			// is caught once.
			move.WasFall += () => falls++;
			move.WasGetUp += () => getUps++;
			move.SetFallState(CharacterFallState.FallBack);
			Frames(2);
			Assert.True(move.IsFallState);
			Assert.True(PlayerController.I.CheckFallState());
			Assert.Equal(1, falls);
			// the fall clip ends, then the get-up clip (1 s each): the animator's state events get the player up
			Frames(70);
			Assert.False(move.IsFallState);
			Assert.Equal(1, getUps);
		}
	

		[Fact]
		public void ThePlayersHealthAndArmorAreSavedOnChangeArmorFirst()
		{
			LoadGame();
			Frames(3);
			var life = PlayerArea.Info.LifeControl;
			// Armor set through the controller is saved at once.
			PlayerController.I.LifeControl.CurrentArmor = 20f;
			Assert.Equal(20f, StaticData.PD.CurrentArmor);
			// 30 damage against 20 armor: the armor takes 20 and the health the remaining 10, and
			// both new values are saved.
			life.SetDamage(30f);
			Frames(1);
			Assert.Equal(0f, life.CurrentArmor);
			Assert.Equal(0f, StaticData.PD.CurrentArmor);
			Assert.Equal(life.MaxHealth - 10f, life.CurrentHealth);
			Assert.Equal(life.CurrentHealth, StaticData.PD.CurrentHealth);
		}

		[Fact]
		public void ADeadPlayerIsOfferedNoReviveWithoutAnAdAndRespawnsAtTheRespawnPlace()
		{
			LoadGame();
			Frames(3);
			var life = PlayerArea.Info.LifeControl;
			int deaths = 0;
			GlobalEventInGame.PlayerIsDeath += a => deaths++;
			// Twice the maximum kills; the later 10 damage to the dead player must not raise a
			// second death event.
			life.SetDamage(life.MaxHealth * 2f);
			life.SetDamage(10f);
			Frames(1);
			Assert.Equal(1, deaths);
			Assert.False(life.Lived);
			Assert.True(PlayerController.I.CheckDeath());
			// The dialog panel is read from the messages manager's private field
			// m_UIUserDialogMessagePanel.
			var dialog = (UserMessages.UIUserDialogMessage)typeof(ManagerUserMessages).GetField("m_UIUserDialogMessagePanel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(HudArea.Messages);
			// Up to 300 frames for the death dialog to open.
			for (int i = 0; i < 300 && !dialog.gameObject.activeInHierarchy; i++) Frames(1);
			Assert.True(dialog.gameObject.activeInHierarchy);
			Assert.Equal("YOU ARE DEAD", dialog.transform.Find("MainMesageOnly").GetComponent<UnityEngine.UI.Text>().text);
			Assert.Equal("RESPAWN", dialog.transform.Find("CancelMessageOnly").GetComponent<UnityEngine.UI.Text>().text);
			// Button 0 of the dialog, searched among inactive children too; then up to 300 frames
			// for the player to live again at full health on the respawn place.
			Press(dialog.GetComponentInChildren<UIPointerDownUpElements>(true), 0);
			for (int i = 0; i < 300 && !life.Lived; i++) Frames(1);
			Assert.True(life.Lived);
			Assert.Equal(life.MaxHealth, life.CurrentHealth);
			Assert.Equal(PlayerArea.RespawnPlace.position, PlayerArea.Player.transform.position);
		}
	

		[Fact]
		public void DressingClothesIsSavedByKindAndSlot()
		{
			LoadGame();
			Frames(3);
			var clothes = PlayerController.I.ControlCloth;
			var renderer = PlayerArea.Player.GetComponentInChildren<SkinnedMeshRenderer>();
			var body = renderer.sharedMesh;
			// The mask goes to the head slot and DangerBoy to the body slot, which swaps the
			// body's mesh.
			clothes.AddClothesAndSetInSlot(ClothKinds.MaskCat);
			clothes.AddClothesAndSetInSlot(ClothKinds.DangerBoy);
			Assert.Equal(1, StaticData.PD.Clothes[(int)ClothKinds.MaskCat]);
			Assert.Equal((int)ClothKinds.MaskCat, StaticData.PD.ClothesOnHero[(int)ClothesSlotType.HEAD]);
			Assert.Equal((int)ClothKinds.DangerBoy, StaticData.PD.ClothesOnHero[(int)ClothesSlotType.BODY]);
			Assert.NotSame(body, renderer.sharedMesh);
			Assert.True(clothes.GetClothDressStatus(ClothKinds.MaskCat));
			// Taking the body cloth off marks its slot -1 and brings the first mesh back.
			clothes.SetInSlot(ClothKinds.DangerBoy, false);
			Assert.Equal(-1, StaticData.PD.ClothesOnHero[(int)ClothesSlotType.BODY]);
			Assert.Same(body, renderer.sharedMesh);
		}
	

		[Fact]
		public void MoneyKitAndWeaponPickupsAreTakenOnEnterAndAKitHeals()
		{
			LoadGame();
			Frames(3);
			int money = StaticData.PD.Money, kits = KitControl.I.FirstAidKitCount;
			// All four pickups are placed 1 m above the player's position so that they are entered
			// together within three frames.
			var at = PlayerArea.Player.transform.position + new Vector3(0f, 1f, 0f);
			var cash = PickupObjectManager.CreateMoneyPickup(100);
			cash.transform.position = at;
			var kit = PickupObjectManager.CreateKitPickup(TypeKit.FirstAid, 2);
			kit.transform.position = at;
			var gun = PickupObjectManager.CreateWeaponPickup(WeaponsKinds.Decider, 2);
			gun.transform.position = at;
			// ammo for a gun the player lacks gives nothing
			var ammo = PickupObjectManager.CreateWeaponPickup(WeaponsKinds.F_1, 2, true);
			ammo.transform.position = at;
			Frames(3);
			Assert.Equal(money + 100, StaticData.PD.Money);
			Assert.Equal(kits + 2, KitControl.I.FirstAidKitCount);
			// Unity's == counts a destroyed object as null, so this checks that every pickup was
			// removed when taken.
			Assert.True(cash == null && kit == null && gun == null && ammo == null);
			Assert.True(Weapons.CheckAvailable(WeaponsKinds.Decider));
			Assert.Equal(2, Weapons.GetAmmoInfo(WeaponsKinds.Decider).FullAmmo);
			Assert.False(Weapons.CheckAvailable(WeaponsKinds.F_1));

			var life = PlayerArea.Info.LifeControl;
			// At full health no kit can be used; after 40 damage one heals him to full and the
			// count drops by one.
			Assert.False(KitControl.I.CanUseFirstAidKit);
			life.SetDamage(40f);
			Assert.True(KitControl.I.UseFirstAidKit());
			Assert.Equal(life.MaxHealth, life.CurrentHealth);
			Assert.Equal(kits + 1, KitControl.I.FirstAidKitCount);
		}
	

		private static float Explode(Vector3 at)
		{
			var life = PlayerArea.Info.LifeControl;
			// Full health first, so the returned loss comes from this blast alone.
			life.SetMaxHealth();
			var go = new GameObject("Explosion");
			// Inactive while the component is added, so its Awake and OnEnable wait until
			// DamageInfo is set.
			go.SetActive(false);
			go.transform.position = at;
			var explosion = go.AddComponent<ExplosionDamage>();
			explosion.DamageInfo = new IncomeDamageInfo { Damage = 40f, Explosion = true };
			go.SetActive(true);
			// Two frames for the blast to hit, then the object is removed so that the next call
			// starts clean.
			Frames(2);
			Object.Destroy(go);
			return life.MaxHealth - life.CurrentHealth;
		}

		[Fact]
		public void ExplosionDamageFallsOffWithDistanceToNothingAtTheRadius()
		{
			LoadGame();
			Frames(3);
			var player = PlayerArea.Player.transform.position;
			// 1 m to the side at 0.9 m height is within full-damage reach: all 40.
			Assert.Equal(40f, Explode(player + new Vector3(1f, 0.9f, 0f)), 1);
			// 6 m from the body's surface: half way between the 2 m of full damage and the 10 m radius
			Assert.Equal(20f, Explode(player + new Vector3(6.3f, 0.9f, 0f)), 1);
			// 11 m off lies beyond the 10 m radius: no damage.
			Assert.Equal(0f, Explode(player + new Vector3(11f, 0.9f, 0f)), 1);
		}
	

		[Fact]
		public void TheAimButtonTogglesAimAndAFallingPlayerCannotAim()
		{
			LoadGame();
			Frames(3);
			var buttons = HudArea.GamePanel.CharacterPanel.ControlButtons;
			Press(buttons, 0);
			Frames(1);
			// The first press sets manual aim; the second clears it, and IsAim can still be set
			// directly.
			Assert.True(Weapons.IsAimManual);
			Press(buttons, 0);
			Assert.False(Weapons.IsAim);
			Weapons.IsAim = true;
			Assert.True(Weapons.IsAim);

			PlayerArea.Info.MoveControl.SetFallState(CharacterFallState.FallBack);
			Frames(1);
			// While the player is falling, after aim is cleared the aim button no longer turns it
			// on.
			Weapons.IsAim = false;
			Press(buttons, 0);
			Assert.False(Weapons.IsAim);
		}
	}
}
