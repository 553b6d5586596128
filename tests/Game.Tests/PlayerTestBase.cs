using Host;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>The game scene for the player's tests, with the hud's singletons the player reads until the hud area builds them.</summary>
	public abstract class PlayerTestBase : GameTest
	{
		protected static void LoadGame()
		{
			Load(GameScenes.Game);
			var go = new GameObject("HudStandIn");
			if (!CameraStateManager.Can) go.AddComponent<CameraStateManager>().enabled = false;
			if (!Maps.MapObjectController.Can) go.AddComponent<Maps.MapObjectController>().enabled = false;
			if (!AudioListenerController.Can) go.AddComponent<AudioListenerController>().enabled = false;
			if (!SpriteData.Can) go.AddComponent<SpriteData>().enabled = false;
			if (JoysticksManager.CharacterMoveJoystick == null) JoysticksManager.CharacterMoveJoystick = new MobileJoystick();
			if (JoysticksManager.LookJoystick == null) JoysticksManager.LookJoystick = new TouchPad();
		}
	}
}
