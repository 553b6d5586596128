// Stand-in for the Unity engine (UnityEngine.Time): own code written from the game's callers.
namespace UnityEngine
{
	public static class Time
	{
		private static float s_DeltaTime;
		private static bool s_InFixed;

		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_DeltaTime; } }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// No smoothing in this stub: it equals deltaTime, where Unity averages over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float fixedTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		/// <summary>
		/// Advances only with simulated frames here; Unity reads the real clock.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }
		public static int frameCount { get; private set; }

		private static float s_LevelLoadTime;

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			s_DeltaTime = System.Math.Min(dt, maximumDeltaTime) * timeScale;
			time += s_DeltaTime;
			unscaledTime += dt;
			realtimeSinceStartup += dt;
			frameCount++;
		}

		internal static void BeginFixed() { s_InFixed = true; fixedTime += fixedDeltaTime; }
		internal static void EndFixed() { s_InFixed = false; }
		internal static void MarkLevelLoad() { s_LevelLoadTime = time; }

		internal static void ResetClock()
		{
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			s_DeltaTime = unscaledDeltaTime = time = unscaledTime = fixedTime = realtimeSinceStartup = s_LevelLoadTime = 0;
			frameCount = 0;
			s_InFixed = false;
		}
	}
}
