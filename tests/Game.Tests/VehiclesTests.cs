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
		private static Transform LoadGame(bool traffic = false)
		{
			// AnalyticCurrencyCount keeps a static "initialised" flag across scene loads: from the second scene on, its
			// new instance destroys itself in Start yet subscribes to ChangeMoney in Update and throws on every payment
			// (economy area). Each test here loads a first game scene, so the flag is cleared as a fresh start has it.
			typeof(GameAnalytic.AnalyticCurrencyCount).GetField("m_IsInit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
			StaticData.LoadPlayerData();
			Load(GameScenes.Game);
			if (Player.CurrentObjectPlayerControl == null)
				Player.CurrentObjectPlayerControl = new GameObject("PlayerStandIn").transform;
			// Traffic seats walkers (the NPC area's) in its cars; tests of other jobs run without it.
			if (!traffic) VehiclesArea.Traffic.ActiveAllCars(false, true);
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
			Frames(1);

			life.SetDamage(life.MaxHealth * 0.75f);
			Assert.True(life.IsGraySmoke);
			life.SetDamage(life.MaxHealth * 0.15f);
			Assert.True(life.IsBurn);
			Assert.True(burning);

			Frames(30 * 6);
			Assert.False(life.Lived);
			Assert.False(car.gameObject.activeSelf);
			var wreck = GameObject.Find("W_SUV(Clone)");
			Assert.NotNull(wreck);
			Assert.True(wreck.activeSelf);
			// The wreck is placed where the car stood, then thrown up by the blast.
			Assert.Equal(new Vector2(10, 10), new Vector2(wreck.transform.position.x, wreck.transform.position.z));
		}

		[Fact]
		public void TheAircraftUiSticksReachTheHelicopter()
		{
			LoadGame();
			var heli = Create<FlyInfo>(CategoryVehicle.FLY, (int)FlyKinds.CivilHelicopter, new Vector3(0, 5, 0));
			var aircraft = heli.GetComponent<AircraftBase>();
			Frames(1);
			var ui = VehiclesArea.AirUI;
			ui.Bind(aircraft);
			ui.SetActiveUI(true);
			ui.SetAirControlType(AirControlType.FourChannels);
			aircraft.SetActive(true);

			Frames(3);
			float idle = heli.RB.velocity.y;
			// The left stick pushed full up: the gas channel.
			var center = (Vector2)VehiclesArea.LeftJoyF.transform.GetChild(0).position;
			var touch = new PointerEventData { position = center };
			VehiclesArea.LeftJoyF.OnPointerDown(touch);
			touch.position = center + new Vector2(0, 200);
			VehiclesArea.LeftJoyF.OnDrag(touch);
			Frames(3);
			float climb = heli.RB.velocity.y - idle;
			Assert.True(climb > idle * 1.5f, "idle " + idle + ", climb " + climb);
		}

		[Fact]
		public void ParkedCarsSpawnAtTheirPointsNearThePlayerAndGoAwayFarOff()
		{
			var player = LoadGame();
			Frames(2);
			var parked = Object.FindObjectsOfType<CarInfo>().Where(c => c.gameObject.activeSelf).ToArray();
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
			var player = LoadGame(traffic: true);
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

			player.position = new Vector3(0, 0, 500);
			Frames(60);
			foreach (var car in cars)
			{
				Assert.False(car.AI.enabled);
				Assert.DoesNotContain(VehiclesArea.Roads.lanes.SelectMany(l => l.Ps), p => p.reservationID == car.Navigation.myID);
			}
		}

		[Fact]
		public void ThePlayerEntersACarAsItsDriverAndLeavesIt()
		{
			var player = LoadGame();
			var car = Create<CarInfo>(CategoryVehicle.CAR, (int)CarsKinds.SUV, player.position + new Vector3(3, 0, 0));
			car.AI.enabled = car.Navigation.enabled = true;
			Frames(2);
			var mover = PlayerArea.Controller.VehicleControl;
			VehicleInfo entered = null, left = null;
			mover.InVeh += v => entered = v;
			mover.OutVeh += v => left = v;

			mover.ForceSeatInVehicle(car);
			Frames(2);
			Assert.Same(car, entered);
			Assert.Same(car, mover.GetVehicle());
			Assert.Equal(PlayerArea.Player, car.Details.GetDriver());
			Assert.False(car.AI.enabled);
			Assert.False(car.Navigation.enabled);
			Assert.Equal("Player", car.gameObject.tag);
			Assert.Equal(car.TF, Player.CurrentObjectPlayerControl);

			mover.GetOutOfVehicle();
			Frames(30);
			Assert.Same(car, left);
			Assert.False(car.Details.IsAnyPassenger());
			Assert.Equal(PlayerArea.Info.TF, Player.CurrentObjectPlayerControl);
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
		public void TheDrivingButtonsGiveGasSteeringAndBrakeToThePlayersCar()
		{
			var player = LoadGame();
			var car = Create<CarInfo>(CategoryVehicle.CAR, (int)CarsKinds.SUV, player.position + new Vector3(3, 0, 0));
			Frames(2);
			PlayerArea.Controller.VehicleControl.ForceSeatInVehicle(car);
			Frames(2);
			var wheels = car.Controller;

			Press(0, true);
			Press(3, true);
			Frames(10);
			Assert.True(wheels.p_RearLeft.WC.motorTorque > 1f);
			Assert.Equal(0f, wheels.p_RearLeft.WC.brakeTorque);
			Assert.True(wheels.p_FrontLeft.WC.steerAngle > 0f);

			// Back while rolling forward brakes.
			Press(0, false);
			Press(3, false);
			car.RB.velocity = car.TF.forward * 10f;
			Press(1, true);
			Frames(2);
			Assert.False(wheels.GetOutput().reverseGear);
			Assert.True(wheels.p_RearLeft.WC.brakeTorque > 0f);
			Assert.True(wheels.p_RearLeft.WC.motorTorque < 1f);
		}

		[Fact]
		public void PayAndSprayRepairsAndRepaintsThePlayersCarFor5000()
		{
			var player = LoadGame();
			var car = Create<CarInfo>(CategoryVehicle.CAR, (int)CarsKinds.SUV, player.position + new Vector3(3, 0, 0));
			Frames(2);
			PlayerArea.Controller.VehicleControl.ForceSeatInVehicle(car);
			Frames(2);
			car.LifeControl.SetDamage(car.LifeControl.HealthPoints.Max * 0.5f);
			// A colour the table does not hold.
			var paint = car.GetComponent<CarDetails>().ModelRenderer.material;
			paint.color = new Color(0.5f, 0f, 0.5f);
			PlayerArea.Controller.ControlCurrency.Money = 6000;
			bool sprayed = false;
			PayAndSpray.SprayVehicle += (sender, args) => sprayed = true;

			car.TF.position = VehiclesArea.SprayPosition;
			Frames(10);
			// The dialog offers the paint for 5000 (cancel button) or free with an ad, which is not shown here.
			var dialog = Object.FindObjectsOfType<UserMessages.UIUserDialogMessage>().First(d => d.gameObject.activeInHierarchy);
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
			var car = Create<CarInfo>(CategoryVehicle.CAR, (int)CarsKinds.HotRod, player.position + new Vector3(3, 0, 0));
			Frames(2);
			var mover = PlayerArea.Controller.VehicleControl;
			mover.ForceSeatInVehicle(car);
			Frames(2);
			var garage = VehiclesArea.GarageCtrl;
			int slot = -1;
			garage.VehicleActionWithGarage += (id, s, stored) => { if (stored) slot = s; };

			Assert.True(garage.TryPackVehicle(car));
			Frames(2);
			Assert.True(car == null);
			Assert.Null(mover.GetVehicle());
			Assert.True(slot >= 0);

			garage.UnpackVehicle(slot);
			Frames(2);
			var back = mover.GetVehicle() as CarInfo;
			Assert.NotNull(back);
			Assert.Equal(CarsKinds.HotRod, back.Kind);
			Assert.Equal(VehiclesArea.GaragePosition, back.TF.position);
		}

		/// <summary>A touch (down or up) on the vehicle panel's attack button.</summary>
		private static void Attack(bool down)
		{
			var attack = HudArea.GamePanel.VehiclePanel.ButtonAttack.transform.Find("Buttons");
			var touch = new PointerEventData { position = attack.Find("Button" + ButtonAttack.Vehicle).position };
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

			Attack(true);
			Frames(1);
			Assert.Equal(new[] { tank.transform.Find("Tower/FirePivot").position }, shots);
			Frames(60);
			Assert.Equal(2, shots.Count);

			Attack(false);
			Frames(60);
			Assert.Equal(2, shots.Count);
		}

		[Fact]
		public void ThePlayerRidesABikeOnTheDrivingButtonsAndGetsOff()
		{
			var player = LoadGame();
			var bike = Create<MotoInfo>(CategoryVehicle.MOTORCYCLE, (int)MotoKinds.AngryAndy, player.position + new Vector3(3, 0, 0));
			Frames(2);
			var mover = PlayerArea.Controller.VehicleControl;
			mover.ForceSeatInVehicle(bike);
			Frames(2);
			Assert.Equal(PlayerArea.Player, bike.Details.GetDriver());
			Assert.Equal(bike.GetComponent<MotoDetails>().SeatF, PlayerArea.Info.TF.parent);

			var start = bike.TF.position;
			Press(0, true);
			Frames(30);
			Press(0, false);
			Assert.True(bike.Controller.Speed > 10f);
			Assert.True(bike.TF.position.z > start.z + 2f);

			mover.GetOutOfVehicle();
			Frames(30);
			Assert.False(bike.Details.IsAnyPassenger());
			Assert.Null(PlayerArea.Info.TF.parent);
			Assert.Equal(PlayerArea.Info.TF, Player.CurrentObjectPlayerControl);
		}
	}
}
