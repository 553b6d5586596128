using System;
using System.IO;
using Host;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Each test: a fresh PlayerPrefs folder, a fresh engine, the build's scenes registered and the (fresh) player
	/// data loaded, as the menu loads it before any other scene.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		private readonly string m_Prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

		protected GameTest()
		{
			Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", m_Prefs);
			Engine.Reset();
			GameScenes.RegisterAll();
			StaticData.LoadPlayerData();
		}

		/// <summary>Builds the scene under this index as the engine loads a first scene.</summary>
		protected static void Load(int buildIndex) { Engine.LoadFirstScene(buildIndex); }

		protected static void Frames(int count)
		{
			for (int i = 0; i < count; i++) Engine.Frame(1f / 30f);
		}

		protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

		public virtual void Dispose()
		{
			var thrown = Engine.Exceptions.ToArray();
			Engine.Reset();
			if (Directory.Exists(m_Prefs)) Directory.Delete(m_Prefs, true);
			Assert.Empty(thrown);
		}
	}
}
