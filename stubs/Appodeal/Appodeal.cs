// Stand-in for the Appodeal ad SDK (AppodealAds.Unity.Api.Appodeal): loads no ad, as the SDK does with no network.
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
	/// <summary>
	/// The SDK's static facade as the game calls it. Nothing is ever loaded, so isLoaded is false and
	/// show shows nothing and returns false; no listener is ever called.
	/// </summary>
	public static class Appodeal
	{
		public const int INTERSTITIAL = 3;
		public const int REWARDED_VIDEO = 128;

		public static void initialize(string appKey, int adTypes, bool hasConsent) { }

		public static void setInterstitialCallbacks(IInterstitialAdListener listener) { }

		public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { }

		public static bool isLoaded(int adTypes) { return false; }

		public static bool show(int adTypes) { return false; }
	}
}
