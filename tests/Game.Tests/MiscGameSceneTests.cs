using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The jobs that need the player, the traffic and the people of the game scene (the player's test scene, with the hud's singletons it reads).</summary>
	public class MiscGameSceneTests : PlayerTestBase
	{
		private static void Scene()
		{
			LoadGame();
			if (Find<Doors.WorldDoorController>() == null)
				MiscArea.Build(new GameWorld { Camera = Camera.main, Canvas = GameObject.Find("Canvas").transform });
		}

		/// <summary>A car of the game driving at the speed (m/s) along x, and a townsperson in its way.</summary>
		private static CharacterInfo Crash(float speed, out GameObject car)
		{
			car = Object.Instantiate((GameObject)Resources.Load("Vehicles/Cars/Game/SUV"), new Vector3(-60f, 0f, 20f), Quaternion.Euler(0f, 90f, 0f));
			var man = Object.Instantiate(NpcArea.Townsperson, new Vector3(-57f, 0f, 20f), Quaternion.identity);
			Frames(2);
			car.GetComponent<Rigidbody>().velocity = new Vector3(speed, 0f, 0f);
			Frames(2);
			return man.GetComponent<CharacterInfo>();
		}

		private static void Hit(CharacterInfo man, GameObject car)
		{
			var body = car.GetComponentInChildren<Collider>();
			man.gameObject.SendMessage("OnCollisionEnter", new Collision(body, car.GetComponent<Rigidbody>().velocity, Vector3.zero));
		}

		[Fact]
		public void ACarHittingAPedestrianHurtsHimByItsSpeed()
		{
			Scene();
			GameObject car;
			var man = Crash(4f, out car);
			var before = man.LifeControl.CurrentHealth;
			Hit(man, car);
			// 5 per m/s of the car's speed at the hit, a little under 4 as the free-rolling car slows
			Assert.Equal(before - 5f * car.GetComponent<Rigidbody>().velocity.magnitude, man.LifeControl.CurrentHealth, 3);
		}

		[Fact]
		public void AFastCarKillsAPedestrianAndASlowOneDoesNothing()
		{
			Scene();
			GameObject car;
			var man = Crash(12f, out car);
			Hit(man, car);
			Assert.False(man.LifeControl.Lived);

			var other = Crash(1f, out car);
			var before = other.LifeControl.CurrentHealth;
			Hit(other, car);
			Assert.Equal(before, other.LifeControl.CurrentHealth);
		}

		[Fact]
		public void TheCitySoundLoopsOnFootAndStopsInAVehicle()
		{
			Scene();
			Frames(3);
			var city = Find<EnvironmentSoundComponent>();
			var source = (AudioSource)typeof(EnvironmentSoundComponent).GetField("m_City", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(city);
			Assert.True(source.isPlaying);
			Assert.True(source.loop);
			Assert.Equal(0f, source.spatialBlend);

			var car = Object.Instantiate((GameObject)Resources.Load("Vehicles/Cars/Game/SUV"), new Vector3(10f, 0f, 10f), Quaternion.identity);
			Frames(1);
			Assert.True(PlayerArea.Info.VehicleControl.ForceSeatInVehicle(car.GetComponent<VehicleInfo>()));
			Frames(1);
			Assert.False(source.isPlaying);
			PlayerArea.Info.VehicleControl.GetOutOfVehicle(MotoVisualRemove.Standart, true);
			Frames(1);
			Assert.True(source.isPlaying);
		}
	}
}
