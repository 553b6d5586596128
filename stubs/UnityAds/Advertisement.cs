// Stand-in for Unity Ads (UnityEngine.Advertisements.Advertisement): loads no ad, as the SDK does with no network.
namespace UnityEngine.Advertisements
{
	/// <summary>
	/// Initialize only records that it was called; no ad is ever ready, and Show reports Failed to
	/// the options' result callback at once.
	/// </summary>
	public static class Advertisement
	{
		private static bool s_Initialized;

		public static bool isInitialized { get { return s_Initialized; } }

		public static void Initialize(string gameId, bool testMode) { s_Initialized = true; }

		public static bool IsReady() { return false; }

		public static void Show(ShowOptions showOptions)
		{
			if (showOptions != null && showOptions.resultCallback != null)
				showOptions.resultCallback(ShowResult.Failed);
		}
	}
}
