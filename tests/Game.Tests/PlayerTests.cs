using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PlayerTests : PlayerTestBase
	{
		private static PlayerWeaponControl Weapons { get { return PlayerController.I.ControlWeapon; } }

		private static void Press(UIPointerDownUpElements buttons, int id)
		{
			buttons.Click(id, true);
			buttons.Click(id, false);
		}

		[Fact]
		public void TheGameSceneHoldsThePlayerWithTheDefaultPistol()
		{
			LoadGame();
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
			Assert.Equal((int)WeaponsKinds.Decider, StaticData.PD.CurrentWeapon);
			Assert.Equal(1, StaticData.PD.OpenedWeapons[(int)WeaponsKinds.Decider]);
			Assert.Equal(5, StaticData.PD.CountAmmoWeapons[(int)WeaponsKinds.Decider]);
			Assert.IsType<PropertiesWeapon>(PlayerArea.Info.CombatControl.Weapon);
			Assert.Equal((int)WeaponsKinds.Decider, PlayerArea.Info.CombatControl.CurrentTypeWeapon);
		}

		[Fact]
		public void FiringTheLauncherLaunchesARocketAndReloadRefillsTheClip()
		{
			LoadGame();
			Frames(3);
			Weapons.AddWeaponAmmo(WeaponsKinds.Decider, 5);
			Weapons.SetCurrentWeapon(WeaponsKinds.Decider);
			Frames(5);
			var attack = HudArea.GamePanel.CharacterPanel.ButtonAttack;
			var launched = 0;
			PlayerArea.Projectiles.CreatedProjectile += p => launched++;
			var buttons = (UIPointerDownUpElements)typeof(ButtonAttack).GetField("Button", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(attack);
			buttons.Click(ButtonAttack.Char, true);
			Frames(30);
			buttons.Click(ButtonAttack.Char, false);
			Assert.Equal(1, launched);
			Assert.Equal(0, Weapons.GetAmmoInfo(WeaponsKinds.Decider).CurCountAmmoInCage);
			Press(HudArea.GamePanel.CharacterPanel.ControlButtons, 3);
			Frames(120);
			Assert.Equal(1, Weapons.GetAmmoInfo(WeaponsKinds.Decider).CurCountAmmoInCage);
		}
	}
}
