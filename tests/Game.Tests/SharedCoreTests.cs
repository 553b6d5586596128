/*
 * Tests the core unit and utility rules: armor takes damage before health unless a hit ignores it,
 * a unit dies once and raises both its own and the static death event until it is reset,
 * protection flags stop damage or death, a pool reuses returned objects, and a state switch exits
 * the old state before starting the new one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The shared rules that jobs rest on: a unit's damage and death, pools, state switches.</summary>
	public class SharedCoreTests : GameTest
	{
		/// <summary>
		/// Collects the senders of UnitStaticEvents.Death. xUnit builds a new instance for each
		/// test, so the list starts empty in every test.
		/// </summary>
		private readonly List<object> m_Deaths = new List<object>();

		public SharedCoreTests()
		{
			UnitStaticEvents.Death += OnDeath;
		}

		public override void Dispose()
		{
			// Unsubscribing from the static event keeps this instance from recording deaths that
			// later tests cause.
			UnitStaticEvents.Death -= OnDeath;
			base.Dispose();
		}

		private void OnDeath(object sender, DeathArgs args) { m_Deaths.Add(sender); }

		private static LifeControl Unit(float health, float armor)
		{
			var life = new GameObject("Unit").AddComponent<LifeControl>();
			life.SetHealth(health, 0f, health);
			life.SetArmor(armor, 0f, armor);
			return life;
		}

		[Fact]
		public void DamageIsTakenFromArmorFirst()
		{
			var life = Unit(100f, 30f);

			// 20 damage against 30 armor leaves 10 armor. The next 25 damage uses up those 10 and
			// takes the other 15 from health, so health goes from 100 to 85.
			life.SetDamage(20f);
			Assert.Equal(10f, life.CurrentArmor);
			Assert.Equal(100f, life.CurrentHealth);
			life.SetDamage(25f);
			Assert.Equal(0f, life.CurrentArmor);
			Assert.Equal(85f, life.CurrentHealth);

			life.SetArmor(30f);
			// IgnoreArmor sends all 10 damage to health (85 to 75) and leaves the refilled 30
			// armor untouched.
			life.SetDamage(new IncomeDamageInfo { Damage = 10f, IgnoreArmor = true });
			Assert.Equal(30f, life.CurrentArmor);
			Assert.Equal(75f, life.CurrentHealth);
		}

		[Fact]
		public void AUnitDiesOnceAndRaisesDeath()
		{
			var life = Unit(50f, 10f);
			int after = 0;
			life.AfterDeath += (s, a) => after++;

			// The second hit and the Kill land on a unit that is already dead, so neither event
			// fires again.
			life.SetDamage(100f);
			life.SetDamage(100f);
			life.Kill(null, true);

			Assert.False(life.Lived);
			Assert.Equal(0f, life.CurrentHealth);
			Assert.Equal(1, after);
			Assert.Equal(new object[] { life }, m_Deaths);

			// SetDefault revives the unit, so the next lethal hit raises both events a second
			// time.
			life.SetDefault();
			Assert.True(life.Lived);
			life.SetDamage(100f);
			Assert.Equal(2, after);
			Assert.Equal(2, m_Deaths.Count);
		}

		[Fact]
		public void ProtectedUnitsDoNotDie()
		{
			var immortal = Unit(50f, 0f);
			immortal.Immortal = true;
			var invulnerable = Unit(50f, 0f);
			invulnerable.Invulnerable = true;
			var immune = Unit(50f, 0f);
			immune.DamageExplosionImmune = true;

			immortal.SetDamage(100f);
			immortal.Kill(null);
			invulnerable.SetDamage(100f);
			immune.SetDamage(new IncomeDamageInfo { Damage = 100f, Explosion = true });

			// Immortal keeps health at 1, even through Kill. Invulnerable takes no damage.
			// Explosion immunity blocks only hits marked Explosion, which is why the plain hit
			// that follows kills the unit.
			Assert.Equal(1f, immortal.CurrentHealth);
			Assert.Equal(50f, invulnerable.CurrentHealth);
			Assert.Equal(50f, immune.CurrentHealth);
			Assert.Empty(m_Deaths);
			immune.SetDamage(100f);
			Assert.False(immune.Lived);
		}

		[Fact]
		public void APoolHandsBackWhatWasReturnedAndMakesANewOneWhenEmpty()
		{
			int made = 0;
			var pool = new ObjectsPool<object>((out object o) => { made++; o = new object(); return true; });

			var first = pool.Get();
			var second = pool.Get();
			pool.Return(first);

			// The returned object comes back first. The next Get finds the pool empty and creates
			// a third object.
			Assert.Same(first, pool.Get());
			Assert.NotSame(first, second);
			Assert.Equal(2, made);
			Assert.NotNull(pool.Get());
			Assert.Equal(3, made);
			Assert.False(pool.Return(null));
		}

		private sealed class State : IFixedState
		{
			private readonly string m_Name;
			private readonly List<string> m_Log;

			public State(string name, List<string> log) { m_Name = name; m_Log = log; }

			public void StartState() { m_Log.Add("start " + m_Name); }

			public void ExitState() { m_Log.Add("exit " + m_Name); }
		}

		[Fact]
		public void ASwitchExitsTheOldStateThenStartsTheNewOne()
		{
			var log = new List<string>();
			// -1 is the key reported while no state is current.
			var states = new StateManager<int, State>(-1);
			states.AddState(1, new State("walk", log));
			states.AddState(2, new State("drive", log));

			states.SetState(1);
			states.SetState(2);
			// Setting the current state again logs nothing. The unknown key 7 exits drive without
			// starting any state.
			states.SetState(2);
			states.SetState(7);

			Assert.Equal(new[] { "start walk", "exit walk", "start drive", "exit drive" }, log);
			Assert.Equal(-1, states.TypeCurrentState);
			Assert.Null(states.CurrentState);
		}
	}
}
