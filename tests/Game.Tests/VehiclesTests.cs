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
		/// <summary>The game scene; until the player area places the player, a plain transform stands for what the player controls.</summary>
		private static Transform LoadGame(bool traffic = false)
		{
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

		/// <summary>The base class checks the exceptions after it resets the engine, which clears them; these tests check before.</summary>
		public override void Dispose()
		{
			var thrown = StandIn.Engine.Exceptions.ToArray();
			base.Dispose();
			Assert.Empty(thrown);
		}

		[Fact]
		public void TheCarControllerTurnsGasSteerAndBrakeIntoWheelTorqueAndSteering()
		{
			LoadGame();
			var car = Create<CarInfo>(CategoryVehicle.CAR, (int)CarsKinds.SUV, new Vector3(10, 0, 10));
			Frames(1);
			var controller = car.Controller;
			controller.EngineRunning = true;
			var input = controller.GetOutput();
			input.gasInput = 1f;
			input.steerInput = 1f;
			controller.SetInput(input);
			Frames(2);
			Assert.True(controller.p_RearLeft.WC.motorTorque > 1f);
			Assert.Equal(0f, controller.p_RearLeft.WC.brakeTorque);
			Assert.Equal(controller.steerAngle, controller.p_FrontLeft.WC.steerAngle, 3);

			input.gasInput = 0f;
			input.steerInput = 0f;
			input.brakeInput = 1f;
			controller.SetInput(input);
			Frames(2);
			Assert.True(controller.p_RearLeft.WC.motorTorque < 1f);
			Assert.True(controller.p_FrontRight.WC.brakeTorque > 0f);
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
			Assert.Equal(new Vector3(10, 0, 10), wreck.transform.position);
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
	}
}
