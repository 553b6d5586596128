// Stand-in for the Unity engine (Application, Screen and their enums): own code written from the game's callers.
// Settings: UNITY_PLATFORM (a RuntimePlatform name, default Android) and UNITY_SYSTEM_LANGUAGE (default English).
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Reports the platform and language from environment settings, gives most other engine values
	/// as fixed numbers, and puts paths under PlayerPrefs.Folder.
	/// </summary>
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public enum SystemLanguage { English = 10, Russian = 30, Unknown = 42 }

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		private static T Setting<T>(string name, T fallback) where T : struct
		{
			T v;
			return Enum.TryParse(Environment.GetEnvironmentVariable(name), out v) ? v : fallback;
		}

		public static RuntimePlatform platform { get { return Setting("UNITY_PLATFORM", RuntimePlatform.Android); } }
		public static SystemLanguage systemLanguage { get { return Setting("UNITY_SYSTEM_LANGUAGE", SystemLanguage.English); } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static string identifier { get { return "com.game.openworld"; } }
		public static string version { get { return "1.0"; } }
		public static string dataPath { get { return Path.Combine(PlayerPrefs.Folder, "Data"); } }
		public static string persistentDataPath { get { return PlayerPrefs.Folder; } }
		/// <summary>
		/// Always NotReachable in this stub, unlike Unity, which reports the device's network
		/// state.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }

		/// <summary>Set when the game asks to quit; the host stops its loop.</summary>
		public static bool QuitRequested { get; private set; }

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		public static void Quit()
		{
			QuitRequested = true;
			StandIn.Engine.SendApplicationMessage("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}
	}

	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 in this stub, unlike Unity, which reports the real screen size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 160f; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
}
