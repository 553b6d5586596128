using Host;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>The game scene for the player's tests, loaded with the saved player data as the menu leaves it.</summary>
	public abstract class PlayerTestBase : GameTest
	{
		protected static void LoadGame()
		{
			StaticData.LoadPlayerData();
			Load(GameScenes.Game);
			// Until the areas that build them are merged: singletons the player's Start reads.
			var go = new GameObject("StandInSingletons");
			if (!AudioListenerController.Can) go.AddComponent<AudioListenerController>().enabled = false;
			if (!SpriteData.Can) go.AddComponent<SpriteData>().enabled = false;
			if (ControllerOfferEvents.I == null) go.AddComponent<ControllerOfferEvents>().enabled = false;
		}
	}
}
