/*
 * Runs the game scene's HUD through the test engine. Each test loads the game as the menu would
 * and advances fixed frames of 1/30 s. It then feeds pointer events straight into the UI handlers
 * and reads the result back, often from private fields fetched by reflection. Touch and Click
 * stand in for a finger on a button. Mapped and Icon build a minimap target and reach the icon
 * drawn for it. Dispose records the first engine exception before the base class clears the
 * engine.
 */
using System;
using Host;
using Maps;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UserMessages;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// xUnit builds a new instance for every test, so each test gets its own prefs folder and reset
	/// engine from the base constructor.
	/// </summary>
	public class HudTests : GameTest
	{
		/// <summary>The game scene with the saved player data, as the menu leaves it.</summary>
		private static void LoadGame()
		{
			// The tutorial stops the police cars in a static that outlives its scene; a fresh start has them on.
			PrilaVan.FMPoliceTraffic.StopSpawn(false);
			// The base constructor already ran this once. It runs again here, after any
			// PlayerPrefs a test writes before calling LoadGame (the menu test sets Tutorial
			// first).
			StaticData.LoadPlayerData();
			Load(GameScenes.Game);
		}

		/// <summary>
		/// The event carries nothing but the centre of the button's trigger target, so the group
		/// can only tell the button from where the press lands. A down followed at once by an up
		/// makes one tap.
		/// </summary>
		private static void Touch(UIPointerDownUpElements group, int id)
		{
			var data = new PointerEventData() { position = group.GetButtonInfo(id).TriggerTarget.rectTransform.position };
			((IPointerDownHandler)group).OnPointerDown(data);
			((IPointerUpHandler)group).OnPointerUp(data);
		}

		/// <summary>
		/// The two frames let the scene start before the player is moved. The 180 frames give 6
		/// simulated seconds at 1/30 s each for the camera root to settle within 5 units of (30, 0,
		/// 40).
		/// </summary>
		[Fact]
		public void CameraFollowsThePlayer()
		{
			LoadGame();
			Frames(2);
			PlayerArea.Player.transform.position = new Vector3(30, 0, 40);
			Frames(180);
			var root = HudArea.CameraManager.StateComponents.RootStation.position;
			Assert.True((root - new Vector3(30, 0, 40)).magnitude < 5f, root.ToString());
			Assert.Same(HudArea.CameraManager.StateComponents.Camera, CameraUtillity.GetMainCamera());
		}

		/// <summary>
		/// The SUV is placed 3 units along x from the player. The camera's current state is read
		/// from the private m_StateManager field, since that is the only place the test reaches it.
		/// </summary>
		[Fact]
		public void EnteringACarSwitchesTheCameraAndTheHudToTheVehicleAndLeavingSwitchesBack()
		{
			LoadGame();
			var car = VehiclesMiscStaticData.CreateVehicle((int)CategoryVehicle.CAR, (int)CarsKinds.SUV, PlayerArea.Player.transform.position + new Vector3(3, 0, 0), Quaternion.identity);
			Frames(2);
			var mover = PlayerArea.Controller.VehicleControl;
			var cameraStates = (TimedStateManager)typeof(CameraStateManager).GetField("m_StateManager", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(HudArea.CameraManager);
			Assert.Equal((int)CameraStates.TypeStates.StateCharacter, cameraStates.TypeCurrentState);

			// Seating is forced rather than walked to, and two frames are enough before the
			// checks. Getting out is given 30 frames (one simulated second) before its checks.
			mover.ForceSeatInVehicle(car);
			Frames(2);
			Assert.Equal((int)CameraStates.TypeStates.StateVehicle, cameraStates.TypeCurrentState);
			Assert.True(HudArea.GamePanel.VehiclePanel.gameObject.activeSelf);
			Assert.True(HudArea.GamePanel.VehiclePanel.GroundPanel.activeSelf);
			Assert.False(HudArea.GamePanel.CharacterPanel.gameObject.activeSelf);
			Assert.Equal(QuickAccessPanelControl.ModeType.Vehicle, HudArea.QuickAccess.Mode);

			mover.GetOutOfVehicle();
			Frames(30);
			Assert.Equal((int)CameraStates.TypeStates.StateCharacter, cameraStates.TypeCurrentState);
			Assert.False(HudArea.GamePanel.VehiclePanel.gameObject.activeSelf);
			Assert.True(HudArea.GamePanel.CharacterPanel.gameObject.activeSelf);
			Assert.Equal(QuickAccessPanelControl.ModeType.Character, HudArea.QuickAccess.Mode);
		}

		/// <summary>
		/// The expected field of view is 60 divided by the slider value: 2 gives 30 and 4 gives 15.
		/// The zoom text shows the value with one decimal.
		/// </summary>
		[Fact]
		public void SniperStateZoomsWithTheSlider()
		{
			LoadGame();
			Frames(2);
			var camera = HudArea.CameraManager.StateComponents.Camera;
			HudArea.CameraManager.SetCharacterMode((int)States.Camera.Character.TypeStates.StateSniperAim);
			Frames(1);
			Assert.Equal(60f, camera.fieldOfView, 3);
			var sniper = HudArea.GamePanel.CharacterPanel.SniperPanel;
			sniper.Active(true);
			sniper.ZoomRifleSlider.value = 2;
			Frames(1);
			Assert.Equal(30f, camera.fieldOfView, 3);
			Assert.Equal("2.0", sniper.ZoomText.text);
			sniper.ZoomRifleSlider.value = 4;
			Frames(1);
			Assert.Equal(15f, camera.fieldOfView, 3);
			Assert.Equal("4.0", sniper.ZoomText.text);
			// No frame runs before the last check, so the default state must restore 60 inside
			// SetCharacterMode itself.
			HudArea.CameraManager.SetCharacterMode((int)States.Camera.Character.TypeStates.StateDefault);
			Assert.Equal(60f, camera.fieldOfView, 3);
		}

		/// <summary>
		/// Button 0 of the control buttons toggles aiming. Which aim state it enters depends on the
		/// current weapon.
		/// </summary>
		[Fact]
		public void AimingPutsTheCameraInItsAimStateAndWithTheSniperRifleInTheSniperState()
		{
			LoadGame();
			Frames(2);
			var states = (TimedStateManager)typeof(States.Camera.Character.CameraStateCharacter).GetField("m_Manager", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Find<States.Camera.Character.CameraStateCharacter>());
			var panel = HudArea.GamePanel.CharacterPanel;
			Touch(panel.ControlButtons, 0);
			Frames(1);
			Assert.Equal((int)States.Camera.Character.TypeStates.StateAim, states.TypeCurrentState);
			Touch(panel.ControlButtons, 0);
			// The second touch is checked without a frame, so leaving aim takes effect within the
			// touch itself.
			Assert.Equal((int)States.Camera.Character.TypeStates.StateDefault, states.TypeCurrentState);

			// Five rounds make the SV_106 usable before it is selected. The two frames let the
			// switch settle before the button is touched again.
			PlayerController.I.ControlWeapon.AddWeaponAmmo(WeaponsKinds.SV_106, 5);
			PlayerController.I.ControlWeapon.SetCurrentWeapon(WeaponsKinds.SV_106);
			Frames(2);
			Touch(panel.ControlButtons, 0);
			Frames(1);
			Assert.Equal((int)States.Camera.Character.TypeStates.StateSniperAim, states.TypeCurrentState);
			Assert.True(panel.SniperPanel.gameObject.activeSelf);
			Touch(panel.ControlButtons, 0);
			Assert.Equal((int)States.Camera.Character.TypeStates.StateDefault, states.TypeCurrentState);
			Assert.False(panel.SniperPanel.gameObject.activeSelf);
		}

		/// <summary>
		/// The minimap's button opens pause. Every check is made right after a touch or click with
		/// no frame between them, so opening, time stop and closing all happen inside those calls.
		/// </summary>
		[Fact]
		public void PauseOpensThePanelStackAndStopsTimeAndHidesTheHud()
		{
			LoadGame();
			Frames(2);
			Touch(HudArea.GamePanel.UIMiniMap.Button, 0);
			Assert.True(HudArea.PausePanel.gameObject.activeSelf);
			Assert.True(HudArea.InfoGame.TabButtons[0].Panel.activeSelf);
			Assert.False(HudArea.GamePanel.gameObject.activeSelf);
			Assert.Equal(0f, Time.timeScale);
			Click(HudArea.InfoGame.transform, "CloseButton");
			Assert.False(HudArea.PausePanel.gameObject.activeSelf);
			Assert.True(HudArea.GamePanel.gameObject.activeSelf);
			Assert.Equal(1f, Time.timeScale);
		}

		/// <summary>
		/// Transform.Find with a plain name searches only the parent's direct children.
		/// </summary>
		private static void Click(Transform parent, string button)
		{
			parent.Find(button).GetComponent<UnityEngine.UI.Button>().OnPointerClick(new PointerEventData());
		}

		/// <summary>
		/// The settings are opened and closed from the pause panel's right side first. Then the
		/// money is set just before MenuButton.
		/// </summary>
		[Fact]
		public void ThePausePanelsMenuButtonSavesAndGoesBackToTheMenuAndItsSettingsButtonOpensTheSettings()
		{
			PlayerPrefs.SetInt("Tutorial", 1);
			LoadGame();
			Frames(2);
			Touch(HudArea.GamePanel.UIMiniMap.Button, 0);
			Assert.False(CoreArea.Settings.gameObject.activeInHierarchy);
			Click(HudArea.Right.transform, "SettingsButton");
			Assert.True(CoreArea.Settings.gameObject.activeInHierarchy);
			Click(CoreArea.Settings.transform, "CloseButton");
			Assert.False(CoreArea.Settings.gameObject.activeInHierarchy);

			PlayerController.I.ControlCurrency.Money = 4321;
			Click(HudArea.Right.transform, "MenuButton");
			Frames(1);
			// One frame after the click the menu scene is active. After ten more frames the game
			// scene is back, and the money of 4321 has survived the round trip.
			Assert.Equal((int)Scenes.Menu, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
			Frames(10);
			Assert.Equal(GameScenes.Game, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
			Assert.Equal(4321, PlayerController.I.ControlCurrency.Money);
		}

		/// <summary>
		/// Index 1 is the accept button and index 0 the cancel button. Each case checks that only
		/// the matching callback ran.
		/// </summary>
		[Theory]
		[InlineData(1, "accept")]
		[InlineData(0, "cancel")]
		public void DialogRunsTheCallbackOfTheTouchedButton(int button, string expected)
		{
			LoadGame();
			Frames(2);
			string result = null;
			ManagerUserMessages.Static_SetMessage(new UserDialogMessageParams
			{
				UIParams = new UserMessageUIParams { main = "Continue?", accept = "Yes", cancel = "No", isAccept = true },
				OnAccept = () => result = "accept",
				OnCancel = () => result = "cancel"
			});
			// The dialog panel and its Buttons group are private, so both are fetched by
			// reflection. Time stays at 0 while the dialog is open.
			var dialog = (UIUserDialogMessage)typeof(ManagerUserMessages).GetField("m_UIUserDialogMessagePanel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(HudArea.Messages);
			Assert.True(dialog.gameObject.activeSelf);
			Assert.Equal(0f, Time.timeScale);
			var buttons = (UIPointerDownUpElements)typeof(UIUserDialogMessage).GetField("Buttons", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(dialog);
			Touch(buttons, button);
			Assert.Equal(expected, result);
			Assert.False(dialog.gameObject.activeSelf);
			Assert.Equal(1f, Time.timeScale);
		}

		/// <summary>
		/// A dialog given neither OnAccept nor OnCancel never opens, and time keeps running at 1.
		/// </summary>
		[Fact]
		public void DialogWithoutCallbacksIsNotShown()
		{
			LoadGame();
			Frames(2);
			ManagerUserMessages.Static_SetMessage(new UserDialogMessageParams { UIParams = new UserMessageUIParams { main = "?" } });
			var dialog = (UIUserDialogMessage)typeof(ManagerUserMessages).GetField("m_UIUserDialogMessagePanel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(HudArea.Messages);
			Assert.False(dialog.gameObject.activeSelf);
			Assert.Equal(1f, Time.timeScale);
		}

		/// <summary>
		/// The near object has Medium priority at 20 units and the far one High priority at 500
		/// units. After three frames only the near icon shows.
		/// </summary>
		[Fact]
		public void MinimapShowsAMappedObjectByPriorityAndDistance()
		{
			LoadGame();
			var near = Mapped("Near", new Vector3(20, 0, 0), PriorityMapIcon.Medium);
			var far = Mapped("Far", new Vector3(500, 0, 0), PriorityMapIcon.High);
			Frames(3);
			Assert.True(Icon(near).ActiveSelf);
			Assert.False(Icon(far).ActiveSelf);
			// Disabling the component hides its icon by the next frame. The component is
			// re-enabled before the priority cut, so only the cut can hide the icon on the last
			// check.
			near.enabled = false;
			Frames(1);
			Assert.False(Icon(near).ActiveSelf);
			near.enabled = true;
			MapObjectController.I.IconsLessThanPriority(PriorityMapIcon.Medium);
			Frames(1);
			Assert.False(Icon(near).ActiveSelf);
		}

		[Fact]
		public void TheMinimapShowsACopsIconAndThePoliceCarsWhileItsSirenIsOn()
		{
			LoadGame();
			PlayerArea.Player.transform.position = new Vector3(0f, 0f, 15f);
			NpcArea.Police.Stars = 2;
			// the police car's icon shows while it drives up (its cops get out near the player, and it goes off)
			GroundVehDetails car = null;
			// The loop's step runs one frame after each failed search, giving at most 150 frames
			// (5 s) for a police car to appear. If none appears, car stays null and the next check
			// cannot pass.
			for (int i = 0; i < 150 && car == null; i++, Frames(1)) car = Array.Find(UnityEngine.Object.FindObjectsOfType<GroundVehDetails>(), d => d.Police);
			Frames(1);
			Assert.True(Icon(car.PoliceFlasher.MapObj).ActiveSelf);
			// Another 5 simulated seconds let the cops get out, and the first cop found must show
			// its own icon.
			Frames(150);
			var cop = Array.Find(UnityEngine.Object.FindObjectsOfType<NPC_HumanAI_Townspeople>(), c => c.IsCop);
			Assert.True(Icon(cop.GetComponent<MappedObject>()).ActiveSelf);
			// Once the stars drop to 0, 35 frames (about 1.2 s) are enough for the car's icon to
			// go off.
			NpcArea.Police.Stars = 0;
			Frames(35);
			Assert.False(Icon(car.PoliceFlasher.MapObj).ActiveSelf);
		}

		/// <summary>
		/// The priority lives in the private m_Info object and is stored as an int. It is written
		/// right after AddComponent, before any frame runs.
		/// </summary>
		private static MappedObject Mapped(string name, Vector3 position, PriorityMapIcon priority)
		{
			var go = new GameObject(name);
			go.transform.position = position;
			var mapped = go.AddComponent<MappedObject>();
			var info = (MapObjectInfo)typeof(MappedObject).GetField("m_Info", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(mapped);
			info.Priority = (int)priority;
			return mapped;
		}

		/// <summary>
		/// The test follows two private fields: m_MapObject on MappedObject, then animationIcon on
		/// that object's runtime type, since the type is never named here.
		/// </summary>
		private static MiniMapIcon Icon(MappedObject mapped)
		{
			var obj = typeof(MappedObject).GetField("m_MapObject", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(mapped);
			var anim = (AnimationIcon)obj.GetType().GetField("animationIcon", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(obj);
			return anim.MiniMapIcon;
		}

		/// <summary>
		/// A press at the background's centre followed by a drag of 100 straight up must give a
		/// direction of exactly (0, 1). The player's move input is measured on x and z only, and
		/// must be longer than 0.9.
		/// </summary>
		[Fact]
		public void MoveJoystickDirectionReachesThePlayersMovement()
		{
			LoadGame();
			Frames(2);
			var joy = HudArea.GamePanel.CharacterPanel.JoyControl;
			var center = (Vector2)joy.transform.Find("Background").position;
			var data = new PointerEventData() { position = center };
			joy.OnPointerDown(data);
			data.position = center + new Vector2(0, 100);
			joy.OnDrag(data);
			Frames(2);
			Assert.Equal(new Vector2(0, 1), JoysticksManager.CharacterMoveJoystick.MotionDir);
			var move = PlayerArea.Info.MoveControl.Input.MoveDir;
			Assert.True(new Vector2(move.x, move.z).magnitude > 0.9f, move.ToString());
		}

		/// <summary>
		/// The press starts on the attack button's Char2 target. The joystick then reports Stop
		/// with no direction, even after a 100-unit drag, and releasing clears Stop. No frame is
		/// needed for any of it.
		/// </summary>
		[Fact]
		public void AMoveTouchThatStartsOnTheAttackButtonDoesNotMoveThePlayer()
		{
			LoadGame();
			Frames(2);
			var attack = (UIPointerDownUpElements)typeof(ButtonAttack).GetField("Button", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(HudArea.GamePanel.CharacterPanel.ButtonAttack);
			var data = new PointerEventData { position = attack.GetButtonInfo(ButtonAttack.Char2).TriggerTarget.rectTransform.position };
			var joy = HudArea.GamePanel.CharacterPanel.JoyControl;
			joy.OnPointerDown(data);
			data.position += new Vector2(0, 100);
			joy.OnDrag(data);
			Assert.True(JoysticksManager.CharacterMoveJoystick.Stop);
			Assert.Equal(Vector2.zero, JoysticksManager.CharacterMoveJoystick.MotionDir);
			joy.OnPointerUp(data);
			Assert.False(JoysticksManager.CharacterMoveJoystick.Stop);
		}

		/// <summary>
		/// One kit and 30 damage are set up first. The quick-access button is chosen by the
		/// FirstAidKit value used as its index, and one touch must spend the kit and fill health.
		/// </summary>
		[Fact]
		public void QuickAccessButtonSpendsAKit()
		{
			LoadGame();
			Frames(2);
			KitControl.I.FirstAidKitCount = 1;
			var life = PlayerArea.Player.GetComponent<LifeControl>();
			life.SetDamage(30f);
			Assert.False(life.HealthPoints.IsMax);
			Touch((UIPointerDownUpElements)typeof(Bonuses.UIQuickAccessPanel).GetField("m_Buttons", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(HudArea.GamePanel.PackagesPanel), (int)BonusTypes.FirstAidKit);
			Assert.Equal(0, KitControl.I.FirstAidKitCount);
			Assert.True(life.HealthPoints.IsMax);
		}

		/// <summary>The base class resets the engine (which clears the list) before it checks it, so the check is made here first.</summary>
		public override void Dispose()
		{
			// Only the first exception is kept, as text, so a failure shows its message and stack.
			// base.Dispose still deletes the prefs folder.
			var thrown = Engine.Exceptions.Count == 0 ? null : Engine.Exceptions[0].ToString();
			base.Dispose();
			Assert.Null(thrown);
		}
	}
}
