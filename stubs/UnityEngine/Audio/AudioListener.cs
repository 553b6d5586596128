// Stand-in for the Unity engine (UnityEngine.AudioListener): own code written from the game's callers.
namespace UnityEngine
{
	public sealed class AudioListener : Behaviour
	{
		private static float s_Volume = 1f;

		/// <summary>Master volume, 0..1; kept, nothing is heard.</summary>
		public static float volume
		{
			get { return s_Volume; }
			set { s_Volume = value < 0f ? 0f : value > 1f ? 1f : value; }
		}

		/// <summary>While set, sources without ignoreListenerPause stop advancing (they stay isPlaying).</summary>
		public static bool pause { get; set; }
	}
}
