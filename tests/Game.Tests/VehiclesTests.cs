using System.Linq;
using Air;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
	public class VehiclesTests : GameTest
	{
		/// <summary>The game scene with the saved player data, as the menu leaves it; until the player area places the player, a plain transform stands for what the player controls.</summary>
		private static Transform LoadGame()
		{
			// AnalyticCurrencyCount keeps a static "initialised" flag across scene loads: from the second scene on, its
			// new instance destroys itself in Start yet subscribes to ChangeMoney in Update and throws on every payment
			// (economy area). Each test here loads a first game scene, so the flag is cleared as a fresh start has it.
			typeof(GameAnalytic.AnalyticCurrencyCount).GetField("m_IsInit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
			StaticData.LoadPlayerData();
			Load(GameScenes.Game);
			if (Player.CurrentObjectPlayerControl == null)
				Player.CurrentObjectPlayerControl = new GameObject("PlayerStandIn").transform;
			return Player.CurrentObjectPlayerControl;
		}

		private static T Create<T>(CategoryVehicle category, int kind, Vector3 pos) where T : VehicleInfo
		{
			return (T)VehiclesMiscStaticData.CreateVehicle((int)category, kind, pos, Quaternion.identity);
		}

		[Fact]
		public void DamageSetsTheCarOnFireAndTheFireEndsItInAWreck()
		{
			LoadGame();
			var car = Create<CarInfo>(CategoryVehicle.CAR, (int)CarsKinds.SUV, new Vector3(10, 0, 10));
			var life = (VehicleLifeControl)car.LifeControl;
			bool burning = false;
			life.Burning += () => burning = true;
			// A man 2 m beside the car: its blast hurts him.
			var man = Object.Instantiate(NpcArea.Townsperson, new Vector3(13, 0, 10), Quaternion.identity).GetComponent<LifeControl>();
			Frames(1);
			var before = man.CurrentHealth;

			life.SetDamage(life.MaxHealth * 0.75f);
			Assert.True(life.IsGraySmoke);
			life.SetDamage(life.MaxHealth * 0.15f);
			Assert.True(life.IsBurn);
			Assert.True(burning);

			Frames(30 * 6);
			Assert.False(life.Lived);
			Assert.False(car.gameObject.activeSelf);
			Assert.True(man.CurrentHealth < before);
			var wreck = GameObject.Find("W_SUV(Clone)");
			Assert.NotNull(wreck);
			Assert.True(wreck.activeSelf);
			// The wreck is placed where the car stood, then thrown up by the blast.
			Assert.Equal(new Vector2(10, 10), new Vector2(wreck.transform.position.x, wreck.transform.position.z));
		}

		[Fact]
		public void ABoughtHelicopterClimbsOnMoreGasComesDownOnLessAndThePlayerWhoLeavesItInTheAirLands()
		{
			LoadGame();
			Frames(2);
			EconomyTests.OpenBonusPanel();
			PlayerController.I.ControlCurrency.Money = 5000;
			EconomyTests.ChooseBonus(BonusTypes.Helicopter);
			EconomyTests.TapButton(EconomyTests.BuyWindowButtons(), 1);
			EconomyTests.CloseBonusPanel();
			// the fly vehicles' tutorial popup, closed once it lets the player
			Frames(60);
			Tap(GameMenu.MiscRoot.GetComponentInChildren<UIPointerDownUpElements>());
			var heli = Object.FindObjectsOfType<FlyInfo>().Single(f => f.Kind == FlyKinds.CivilHelicopter).TF;

			// The left stick: up for more gas, down for less.
			var center = (Vector2)VehiclesArea.LeftJoyF.transform.GetChild(0).position;
			var touch = new PointerEventData { position = center };
			VehiclesArea.LeftJoyF.OnPointerDown(touch);
			touch.position = center + new Vector2(0, 200);
			VehiclesArea.LeftJoyF.OnDrag(touch);
			float y = heli.position.y;
			Frames(30);
			Assert.True(heli.position.y > y + 1f);
			// let go, its climb slows towards a hover
			VehiclesArea.LeftJoyF.OnPointerUp(touch);
			y = heli.position.y;
			Frames(30);
			float rise = heli.position.y - y;
			y = heli.position.y;
			Frames(30);
			Assert.True(heli.position.y - y < rise / 2);
			touch.position = center;
			VehiclesArea.LeftJoyF.OnPointerDown(touch);
			touch.position = center - new Vector2(0, 200);
			VehiclesArea.LeftJoyF.OnDrag(touch);
			y = heli.position.y;
			Frames(75);
			Assert.True(heli.position.y < y - 1f);
			VehiclesArea.LeftJoyF.OnPointerUp(touch);

			Tap(HudArea.GamePanel.CEB.Button);
			Frames(150);
			Assert.Null(PlayerArea.Info.TF.parent);
			Assert.Equal(0f, PlayerArea.Player.transform.position.y, 2);
		}

		[Fact]
		public void ParkedCarsSpawnAtTheirPointsNearThePlayerAndGoAwayFarOff()
		{
			var player = LoadGame();
			Frames(2);
			var parked = Object.FindObjectsOfType<VehicleInfo>().Where(c => c.gameObject.activeSelf && Vector3.Distance(c.transform.position, VehiclesArea.ParkingPosition) < 6f).ToArray();
			Assert.Equal(2, parked.Length);
			Assert.Contains(parked, c => c.transform.position == VehiclesArea.ParkingPosition + new Vector3(5, 0, 0));
			Assert.Contains(parked, c => c.transform.position == VehiclesArea.ParkingPosition + new Vector3(-5, 0, 0));

			player.position = new Vector3(0, 0, 400);
			Frames(2);
			Assert.All(parked, c => Assert.False(c.gameObject.activeSelf));
		}

		[Fact]
		public void TrafficCarsSpawnOnFreeLanePointsNearThePlayerAndDespawnFarAway()
		{
			var player = LoadGame();
			player.position = Vector3.zero;
			Frames(30);
			var cars = VehiclesArea.Traffic.AllVehs.Where(v => v.AI.enabled).ToArray();
			Assert.NotEmpty(cars);
			foreach (var car in cars)
			{
				var distance = car.TF.position.magnitude;
				Assert.InRange(distance, 28f, 42f);
				Assert.Equal(TSTrafficAI.AIMode.Traffic, car.AI.Mode);
				Assert.True(car.Details.IsAnyPassenger());
				Assert.Contains(VehiclesArea.Roads.lanes.SelectMany(l => l.Ps), p => p.reservationID == car.Navigation.myID);
			}
			// The pool's other cars wait switched off, none of them idle at the start.
			Assert.All(VehiclesArea.Traffic.AllVehs.Except(cars), c => Assert.False(c.gameObject.activeSelf));

			player.position = new Vector3(0, 0, 500);
			Frames(60);
			foreach (var car in cars)
			{
				Assert.False(car.gameObject.activeSelf);
				Assert.DoesNotContain(VehiclesArea.Roads.lanes.SelectMany(l => l.Ps), p => p.reservationID == car.Navigation.myID);
			}
		}

		[Fact]
		public void ThePlayerEntersACarAsItsDriverAndLeavesIt()
		{
			var player = LoadGame();
			var car = Create<CarInfo>(CategoryVehicle.CAR, (int)CarsKinds.SUV, player.position + new Vector3(3, 0, 0));
			car.AI.enabled = car.Navigation.enabled = true;
			Frames(30);
			var mover = PlayerArea.Controller.VehicleControl;
			VehicleInfo entered = null, left = null;
			mover.InVeh += v => entered = v;
			mover.OutVeh += v => left = v;

			// The car button, once the player has drawn the pistol (which blocks getting in): the player walks to the door and gets in.
			TapCarButton();
			Frames(30);
			Assert.Same(car, entered);
			Assert.Same(car, mover.GetVehicle());
			Assert.Equal(PlayerArea.Player, car.Details.GetDriver());
			Assert.False(car.AI.enabled);
			Assert.False(car.Navigation.enabled);
			Assert.Equal("Player", car.gameObject.tag);
			Assert.Equal(car.TF, Player.CurrentObjectPlayerControl);

			TapCarButton();
			Frames(30);
			Assert.Same(car, left);
			Assert.False(car.Details.IsAnyPassenger());
			Assert.Equal(PlayerArea.Info.TF, Player.CurrentObjectPlayerControl);
		}

		/// <summary>A touch on the HUD's button that gets in the nearby vehicle or out of the one the player is in.</summary>
		private static void TapCarButton()
		{
			var button = HudArea.GamePanel.CEB.Button;
			var touch = new PointerEventData { position = button.transform.Find("Button0").position };
			((IPointerDownHandler)button).OnPointerDown(touch);
			((IPointerUpHandler)button).OnPointerUp(touch);
		}

		/// <summary>A touch on the vehicle panel's control button with this id (0 forward, 1 back, 2 left, 3 right).</summary>
		private static void Press(int id, bool down)
		{
			var buttons = HudArea.GamePanel.VehiclePanel.ControlButtons;
			var touch = new PointerEventData { position = buttons.transform.Find("Button" + id).position };
			if (down) ((IPointerDownHandler)buttons).OnPointerDown(touch);
			else ((IPointerUpHandler)buttons).OnPointerUp(touch);
		}

		[Fact]
		public void TheDrivingButtonsDriveThePlayersCarForwardTurnItAndBrakeItToAStop()
		{
			var player = LoadGame();
			var car = Create<CarInfo>(CategoryVehicle.CAR, (int)CarsKinds.SUV, player.position + new Vector3(3, 0, 0));
			GetIn(player, car);
			Assert.Same(car, PlayerArea.Controller.VehicleControl.GetVehicle());
			var wheels = car.Controller;
			Vector3 start = car.TF.position;

			Press(0, true);
			Frames(60);
			Assert.True(Vector3.Dot(car.TF.position - start, Vector3.forward) > 5f);
			Vector3 heading = car.TF.forward;
			Press(3, true);
			Frames(15);
			Assert.True(wheels.p_FrontLeft.WC.steerAngle > 0f);
			// turned to the right: more than 5 degrees
			Assert.True(Vector3.Cross(heading, car.TF.forward).y > 0.08f);

			// Back while rolling forward brakes, to a stop.
			Press(0, false);
			Press(3, false);
			Press(1, true);
			Frames(2);
			Assert.False(wheels.GetOutput().reverseGear);
			Assert.True(wheels.p_RearLeft.WC.brakeTorque > 0f);
			int frames = 0;
			while (Vector3.Dot(car.RB.velocity, car.TF.forward) > 0.05f && frames++ < 90) Frames(1);
			Assert.InRange(car.RB.velocity.magnitude, 0f, 0.5f);
		}

		[Fact]
		public void ACarDrivenIntoAParkedCarDamagesBoth()
		{
			var player = LoadGame();
			// Off the lanes, behind the player's start: the parked car 15 m ahead of the player's.
			var car = Create<CarInfo>(CategoryVehicle.CAR, (int)CarsKinds.SUV, new Vector3(3, 0, -40));
			var parked = Create<CarInfo>(CategoryVehicle.CAR, (int)CarsKinds.SUV, new Vector3(3, 0, -25));
			GetIn(player, car);
			float mine = car.LifeControl.HealthPoints.Value, its = parked.LifeControl.HealthPoints.Value;
			Press(0, true);
			for (int i = 0; i < 90 && parked.LifeControl.HealthPoints.Value == its; i++) Frames(1);
			Assert.True(car.LifeControl.HealthPoints.Value < mine);
			Assert.True(parked.LifeControl.HealthPoints.Value < its);
		}

		[Fact]
		public void AParkedCarPushedByARocketRollsToAStop()
		{
			var player = LoadGame();
			// Off the lanes, once the camera has followed the player there: the launcher in his hands, the car 18 m ahead in its crosshair.
			player.position = new Vector3(0, 0, -50);
			Frames(120);
			PlayerController.I.ControlWeapon.AddWeaponAmmo(WeaponsKinds.Decider, 5);
			PlayerController.I.ControlWeapon.SetCurrentWeapon(WeaponsKinds.Decider);
			Frames(5);
			var cam = Camera.main.transform;
			var at = cam.position + cam.forward * 18f;
			var car = Create<CarInfo>(CategoryVehicle.CAR, (int)CarsKinds.SUV, new Vector3(at.x, 0, at.z));
			Attack(true, ButtonAttack.Char);
			Frames(30);
			Attack(false, ButtonAttack.Char);
			Frames(15);
			Assert.True(car.LifeControl.Lived);
			Assert.True(car.RB.velocity.magnitude > 0.5f);

			for (int i = 0; i < 30 * 30 && car.RB.velocity != Vector3.zero; i++) Frames(1);
			var rest = car.TF.position;
			Frames(30);
			Assert.Equal(rest, car.TF.position);
		}

		[Fact]
		public void ACarDrivenIntoAPedestrianHurtsHim()
		{
			var player = LoadGame();
			var car = Create<CarInfo>(CategoryVehicle.CAR, (int)CarsKinds.SUV, player.position + new Vector3(3, 0, 0));
			GetIn(player, car);
			var man = Object.FindObjectsOfType<NPC_HumanAI_Townspeople>().First(p => !p.IsCop).GetComponent<LifeControl>();
			man.transform.position = car.TF.position + car.TF.forward * 12f;
			float health = man.CurrentHealth;
			Press(0, true);
			for (int i = 0; i < 90 && man.CurrentHealth == health; i++) Frames(1);
			Assert.True(man.CurrentHealth < health);
		}

		[Fact]
		public void PayAndSprayRepairsAndRepaintsThePlayersCarFor5000()
		{
			var player = LoadGame();
			var car = Create<CarInfo>(CategoryVehicle.CAR, (int)CarsKinds.SUV, VehiclesArea.SprayPosition - new Vector3(0, 0, 12));
			car.LifeControl.SetDamage(car.LifeControl.HealthPoints.Max * 0.5f);
			// A colour the table does not hold.
			var paint = car.GetComponent<CarDetails>().ModelRenderer.material;
			paint.color = new Color(0.5f, 0f, 0.5f);
			PlayerArea.Controller.ControlCurrency.Money = 6000;
			bool sprayed = false;
			PayAndSpray.SprayVehicle += (sender, args) => sprayed = true;

			DriveInto(player, car, VehiclesArea.SprayPosition);
			Frames(40);
			// The dialog offers the paint for 5000 (cancel button) or free with an ad, which is not shown here.
			var dialog = Object.FindObjectsOfType<UserMessages.UIUserDialogMessage>().First(d => d.gameObject.activeInHierarchy);
			Assert.Equal("5000", dialog.transform.Find("CancelMessage").GetComponent<UnityEngine.UI.Text>().text);
			var cancel = dialog.transform.Find("Buttons");
			var touch = new PointerEventData { position = cancel.Find("Button0").position };
			((IPointerDownHandler)cancel.GetComponent<UIPointerDownUpElements>()).OnPointerDown(touch);
			((IPointerUpHandler)cancel.GetComponent<UIPointerDownUpElements>()).OnPointerUp(touch);
			Frames(2);

			Assert.True(sprayed);
			Assert.Equal(1000, PlayerArea.Controller.ControlCurrency.Money);
			Assert.Equal(car.LifeControl.HealthPoints.Max, car.LifeControl.HealthPoints.Value);
			Assert.NotEqual(new Color(0.5f, 0f, 0.5f), paint.color);
		}

		[Fact]
		public void TheGarageStoresThePlayersCarAndGivesItBack()
		{
			var player = LoadGame();
			var car = Create<CarInfo>(CategoryVehicle.CAR, (int)CarsKinds.HotRod, VehiclesArea.GaragePosition - new Vector3(0, 0, 12));

			// Driven into the garage: its door opens, and the welcome accepted stores the car and opens the house's garage.
			DriveInto(player, car, VehiclesArea.GaragePosition);
			Assert.Same(car, PlayerArea.Controller.VehicleControl.GetVehicle());
			Assert.False(VehiclesArea.GarageCtrl.carDoor.GetComponent<UnityEngine.AI.NavMeshObstacle>().enabled);
			var dialog = Object.FindObjectsOfType<UserMessages.UIUserDialogMessage>().First(d => d.gameObject.activeInHierarchy);
			Tap(dialog.transform.Find("Buttons").GetComponent<UIPointerDownUpElements>(), 1);
			Frames(2);
			Assert.True(car == null);
			Assert.Null(PlayerArea.Controller.VehicleControl.GetVehicle());

			// "Get" gives it back, the player in it.
			Tap(EconomyArea.ShopUI.ButtonsHouse.ButtonTrigger);
			Frames(2);
			var back = Assert.IsType<CarInfo>(PlayerArea.Controller.VehicleControl.GetVehicle());
			Assert.Equal(CarsKinds.HotRod, back.Kind);
			Assert.Equal(VehiclesArea.GaragePosition, back.TF.position);
		}

		/// <summary>The player, put 3 m beside the car, gets in by the car button (the first ride's hint seen before).</summary>
		private static void GetIn(Transform player, CarInfo car)
		{
			PlayerPrefs.SetString(TutorialController.TUTOR_GROUND_VEH, "1");
			player.position = car.TF.position + new Vector3(-3, 0, 0);
			Frames(30);
			TapCarButton();
			Frames(30);
		}

		/// <summary>
		/// The player gets in the car that faces the spot from 12 m before it and drives it there: gas until 3 m before
		/// the spot, then back (the brake) to a stop.
		/// </summary>
		private static void DriveInto(Transform player, CarInfo car, Vector3 spot)
		{
			GetIn(player, car);
			Press(0, true);
			for (int i = 0; i < 150 && car.TF.position.z < spot.z - 3f; i++) Frames(1);
			Press(0, false);
			Press(1, true);
			for (int i = 0; i < 60 && Vector3.Dot(car.RB.velocity, car.TF.forward) > 0.05f; i++) Frames(1);
			Press(1, false);
		}

		/// <summary>A touch (down or up) on the vehicle panel's attack button, or the character panel's with this id.</summary>
		private static void Attack(bool down, int id = ButtonAttack.Vehicle)
		{
			var attack = (id == ButtonAttack.Vehicle ? HudArea.GamePanel.VehiclePanel.ButtonAttack : HudArea.GamePanel.CharacterPanel.ButtonAttack).transform.Find("Buttons");
			var touch = new PointerEventData { position = attack.Find("Button" + id).position };
			if (down) ((IPointerDownHandler)attack.GetComponent<UIPointerDownUpElements>()).OnPointerDown(touch);
			else ((IPointerUpHandler)attack.GetComponent<UIPointerDownUpElements>()).OnPointerUp(touch);
		}

		[Fact]
		public void TheAttackButtonSwitchesTheFireEnginesWaterCannonOnAndOff()
		{
			var player = LoadGame();
			var car = Create<CarInfo>(CategoryVehicle.CAR, (int)CarsKinds.FireEngine, player.position + new Vector3(3, 0, 0));
			Frames(2);
			PlayerArea.Controller.VehicleControl.ForceSeatInVehicle(car);
			Frames(2);
			var jet = car.GetComponentInChildren<WaterJetParticles>();
			Assert.False(jet.IsActive);

			Attack(true);
			Attack(false);
			Frames(1);
			Assert.True(jet.IsActive);

			PlayerArea.Controller.VehicleControl.GetOutOfVehicle();
			Frames(30);
			Assert.False(jet.IsActive);
		}

		[Fact]
		public void TheAttackButtonFiresTheTanksGunWhileHeld()
		{
			var player = LoadGame();
			var tank = Create<CarInfo>(CategoryVehicle.CAR, (int)CarsKinds.Tank, player.position + new Vector3(3, 0, 0));
			// The first-ride hint, which pauses the game, seen before.
			PlayerPrefs.SetString(TutorialController.TUTOR_GROUND_VEH, "1");
			Frames(2);
			PlayerArea.Controller.VehicleControl.ForceSeatInVehicle(tank);
			Frames(2);
			var shots = new System.Collections.Generic.List<Vector3>();
			PlayerArea.Projectiles.CreatedProjectile += p => shots.Add(Assert.IsType<RocketTank>(p).transform.position);
			// A car on the ground 15 m before the muzzle, lower than the gun: the shell meets its body.
			var muzzle = tank.transform.Find("Tower/FirePivot");
			var at = muzzle.position + muzzle.forward * 15f;
			var car = Create<CarInfo>(CategoryVehicle.CAR, (int)CarsKinds.SUV, new Vector3(at.x, 0, at.z));
			var health = car.LifeControl.HealthPoints.Value;

			Attack(true);
			Frames(1);
			Assert.Equal(new[] { muzzle.position }, shots);
			Frames(60);
			Assert.Equal(2, shots.Count);
			Assert.True(car.LifeControl.HealthPoints.Value < health);

			Attack(false);
			Frames(60);
			Assert.Equal(2, shots.Count);
		}

		/// <summary>A tap on the button with this id of a group (the HUD's enter/exit vehicle button is the CarEnterButton's 0).</summary>
		private static void Tap(UIPointerDownUpElements buttons, int id = 0)
		{
			var touch = new PointerEventData { position = buttons.GetButtonInfo(id).TriggerTarget.rectTransform.position };
			((IPointerDownHandler)buttons).OnPointerDown(touch);
			((IPointerUpHandler)buttons).OnPointerUp(touch);
		}

		[Fact]
		public void ATrafficCarStopsAtTheRedLightOfTheCrossingAndGoesOnGreen()
		{
			var player = LoadGame();
			// Off the road's west end: the first lane's one point in spawn reach (x = -85) lies two points before the crossing's light (x = -75).
			player.position = new Vector3(-120, 0, 0);
			Frames(45);
			var car = Assert.Single(VehiclesArea.Traffic.AllVehs, v => v.gameObject.activeSelf && Mathf.Abs(v.TF.position.z) < 1f);
			Assert.True(car.Navigation.IsBlocked);
			Assert.Equal(1f, car.AI.CarIOData.brakeInput);
			Frames(60);
			// stopped short of the light
			Assert.InRange(car.TF.position.x, -90f, -75f);
			Assert.InRange(car.RB.velocity.magnitude, 0f, 0.5f);

			Frames(30 * 10);
			Assert.False(car.Navigation.IsBlocked);
			Assert.Equal(1f, car.AI.CarIOData.gasInput);
			Assert.Equal(0f, car.AI.CarIOData.brakeInput);
			Frames(90);
			// through the crossing at x = -70
			Assert.True(car.TF.position.x > -65f);
		}

		[Fact]
		public void ATrafficCarAtTheRoadsEndTurnsRoundOntoTheLaneBack()
		{
			var player = LoadGame();
			// 36 m off the first lane near its east end (x = 100): its points from x = 70 to 85 lie in spawn reach (30 to 40 m), none of the lane back's.
			player.position = new Vector3(85, 0, -36);
			Frames(45);
			var car = VehiclesArea.Traffic.AllVehs.First(v => v.gameObject.activeSelf && v.Navigation.currentLane == 0);
			for (int i = 0; i < 30 * 20 && car.Navigation.currentLane == 0; i++) Frames(1);
			Assert.Equal(1, car.Navigation.currentLane);
			Frames(30 * 3);
			// on along the lane back, westward
			Assert.False(car.Navigation.IsBlocked);
			Assert.True(car.TF.position.x < 100f);
			Assert.True(car.RB.velocity.x < -1f);
		}

		[Fact]
		public void TheParkedSpawnerPlacesABikeAndTheRiderGetsOnByTheEnterButtonRidesAndGetsOff()
		{
			var player = LoadGame();
			Frames(2);
			// Each point takes a car or the bike at random: away and back until one holds the bike.
			for (int i = 0; i < 20 && !Object.FindObjectsOfType<MotoInfo>().Any(m => m.gameObject.activeSelf); i++)
			{
				player.position = new Vector3(0, 0, 400);
				Frames(2);
				player.position = Vector3.zero;
				Frames(2);
			}
			var bike = Object.FindObjectsOfType<MotoInfo>().First(m => m.gameObject.activeSelf);
			player.position = bike.TF.position + new Vector3(1.5f, 0, 0);
			Frames(30);
			Tap(HudArea.GamePanel.CEB.Button);
			Frames(60);
			Assert.Equal(PlayerArea.Player, bike.Details.GetDriver());
			Assert.Equal(bike.GetComponent<MotoDetails>().SeatF, PlayerArea.Info.TF.parent);

			var start = bike.TF.position;
			Press(0, true);
			Frames(30);
			Press(0, false);
			Assert.True(bike.Controller.Speed > 10f);
			Assert.True((bike.TF.position - start).magnitude > 2f);

			Tap(HudArea.GamePanel.CEB.Button);
			Frames(30);
			Assert.False(bike.Details.IsAnyPassenger());
			Assert.Null(PlayerArea.Info.TF.parent);
			Assert.Equal(PlayerArea.Info.TF, Player.CurrentObjectPlayerControl);
		}

		[Theory]
		[InlineData(FlyKinds.CivilHelicopter)]
		[InlineData(FlyKinds.Apache)]
		public void TheHelicopterIsBoardedByTheEnterButtonAndShowsItsFourChannelSticks(FlyKinds kind)
		{
			var player = LoadGame();
			var heli = Create<FlyInfo>(CategoryVehicle.FLY, (int)kind, player.position + new Vector3(2.5f, 0, 0));
			Frames(30);
			Tap(HudArea.GamePanel.CEB.Button);
			Frames(60);
			Assert.Same(heli, PlayerArea.Controller.VehicleControl.GetVehicle());
			Assert.Equal(AirControlType.FourChannels, heli.GetComponent<AircraftBase>().ControlType);
			Assert.True(VehiclesArea.LeftJoyF.transform.GetChild(0).gameObject.activeInHierarchy);
			Assert.False(VehiclesArea.LeftJoyS.transform.GetChild(0).gameObject.activeInHierarchy);
		}

		[Theory]
		[InlineData(BonusTypes.JetPack, FlyKinds.Jetpack, AirControlType.ThreeChannels)]
		[InlineData(BonusTypes.QuadroBath, FlyKinds.Bath, AirControlType.FourChannels)]
		public void ABonusAircraftIsBoardedByTheEnterButtonAndShowsItsOwnSticks(BonusTypes bonus, FlyKinds kind, AirControlType control)
		{
			var player = LoadGame();
			EconomyTests.OpenBonusPanel();
			PlayerController.I.ControlCurrency.Money = 5000;
			EconomyTests.ChooseBonus(bonus);
			EconomyTests.TapButton(EconomyTests.BuyWindowButtons(), 1);
			EconomyTests.CloseBonusPanel();
			var aircraft = Object.FindObjectsOfType<FlyInfo>().Single(f => f.Kind == kind);
			player.position = aircraft.TF.position + new Vector3(2.5f, 0, 0);
			Frames(30);
			Tap(HudArea.GamePanel.CEB.Button);
			Frames(60);
			Assert.Same(aircraft, PlayerArea.Controller.VehicleControl.GetVehicle());
			Assert.Equal(control == AirControlType.FourChannels, VehiclesArea.LeftJoyF.transform.GetChild(0).gameObject.activeInHierarchy);
			Assert.Equal(control == AirControlType.ThreeChannels, VehiclesArea.LeftJoyS.transform.GetChild(0).gameObject.activeInHierarchy);
		}

		[Theory]
		[InlineData(BonusTypes.Apache, FlyKinds.Apache)]
		[InlineData(BonusTypes.Helicopter, FlyKinds.CivilHelicopter)]
		public void ABonusHelicopterIsPutOnTheRoofWithThePlayerSeatedInIt(BonusTypes bonus, FlyKinds kind)
		{
			LoadGame();
			EconomyTests.OpenBonusPanel();
			PlayerController.I.ControlCurrency.Money = 5000;
			EconomyTests.ChooseBonus(bonus);
			EconomyTests.TapButton(EconomyTests.BuyWindowButtons(), 1);
			var helicopter = Object.FindObjectsOfType<FlyInfo>().Single(f => f.Kind == kind);
			Assert.Equal(GameObject.Find("RoofStation").transform.position, helicopter.TF.position);
			Assert.Same(helicopter, PlayerArea.Controller.VehicleControl.GetVehicle());
		}

		[Fact]
		public void TheTanksTurretFollowsTheCamerasLook()
		{
			var player = LoadGame();
			// Parked across the camera's look: the turret turns from the hull's forward to where the camera looks.
			var tank = Create<CarInfo>(CategoryVehicle.CAR, (int)CarsKinds.Tank, player.position + new Vector3(3, 0, 0));
			tank.TF.rotation = Quaternion.Euler(0, 90, 0);
			PlayerPrefs.SetString(TutorialController.TUTOR_GROUND_VEH, "1");
			Frames(30);
			Tap(HudArea.GamePanel.CEB.Button);
			Frames(60);
			Assert.Same(tank, PlayerArea.Controller.VehicleControl.GetVehicle());
			var muzzle = tank.transform.Find("Tower/FirePivot");
			var look = Camera.main.transform.forward;
			Assert.True(Vector3.Angle(new Vector3(look.x, 0, look.z), new Vector3(muzzle.forward.x, 0, muzzle.forward.z)) < 5f);
		}

		[Fact]
		public void AnExplosionSwitchesItselfOffAndItsNextUseReusesIt()
		{
			LoadGame();
			var first = VisualEffectController.AddExplosion(new DefaultParameters(new Vector3(0, 0, 20), Quaternion.identity), new IncomeDamageInfo());
			Frames(30 * 3);
			Assert.False(first.activeSelf);
			var next = VisualEffectController.AddExplosion(new DefaultParameters(new Vector3(0, 0, 30), Quaternion.identity), new IncomeDamageInfo());
			Assert.Same(first, next);
			Assert.True(next.activeSelf);
		}
	}
}
