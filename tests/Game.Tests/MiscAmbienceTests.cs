using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>City ambience: it needs the player in the scene (the player's test scene, with the hud's singletons it reads).</summary>
	public class MiscAmbienceTests : PlayerTestBase
	{
		[Fact]
		public void TheCitySoundLoopsOnFootAndStopsInAVehicle()
		{
			LoadGame();
			if (Find<Doors.WorldDoorController>() == null)
				MiscArea.Build(new GameWorld { Camera = Camera.main, Canvas = GameObject.Find("Canvas").transform });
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
