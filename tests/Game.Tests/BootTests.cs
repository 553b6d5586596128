using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class BootTests : GameTest
	{
		[Fact]
		public void FirstRunLoadsTheTutorialWithTheSavedPlayerData()
		{
			PlayerPrefs.SetString("Money", "1234");
			Load((int)Scenes.Menu);
			// The scene loads over a few frames, and the loading panel shows how far it is.
			Frames(3);
			Assert.Equal((int)Scenes.Menu, SceneManager.GetActiveScene().buildIndex);
			Assert.InRange(Find<MenuScript>().LoadingPanel.LoadSlider.value, 0.1f, 0.9f);
			Frames(2);
			Assert.Equal(GameScenes.Tutorial, SceneManager.GetActiveScene().buildIndex);
			Assert.Equal(0, PlayerPrefs.GetInt("Tutorial"));
			Assert.Equal(1234, StaticData.PD.Money);
		}

		[Fact]
		public void AfterTheTutorialTheGameIsLoadedAndThePlayerLeftAloneThereStaysUnhurt()
		{
			PlayerPrefs.SetInt("Tutorial", 1);
			// The tutorial stops the police cars in a static that outlives its scene; a fresh start has them on.
			PrilaVan.FMPoliceTraffic.StopSpawn(false);
			Load((int)Scenes.Menu);
			Frames(5);
			Assert.Equal(GameScenes.Game, SceneManager.GetActiveScene().buildIndex);

			// Off the road, no car runs him over and no offer comes.
			var offers = new System.Collections.Generic.List<TypeOffer>();
			ControllerOfferEvents.I.ShowOfferEvent += a => { if (a.Event == ControllerOfferEvents.EventType.Show) offers.Add(a.Type); };
			Frames(30 * 30);
			Assert.Equal(100f, PlayerArea.Info.LifeControl.CurrentHealth);
			Assert.Empty(offers);
		}

		[Fact]
		public void SavedPlayerDataSurvivesASecondSaveAndLoad()
		{
			Load((int)Scenes.Menu);
			Frames(5);
			StaticData.PD.Money = 777;
			StaticData.SavePlayerData();
			StaticData.PD.Money = 0;
			StandIn.Engine.Reset();
			StaticData.LoadPlayerData();
			Assert.Equal(777, StaticData.PD.Money);
		}
	}
}
