// Stand-in for the Appodeal ad SDK (AppodealAds.Unity.Api.Appodeal): loads no ad, as the SDK does with no network.
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
	/// <summary>
	/// The SDK's static facade as the game calls it. Nothing is ever loaded, so isLoaded is false and
	/// show shows nothing and returns false; no listener is ever called. It keeps the listeners the game
	/// registers, as the SDK does; a test may play the SDK's part through them and LoadedTypes.
	/// </summary>
	public static class Appodeal
	{
		public const int INTERSTITIAL = 3;
		public const int REWARDED_VIDEO = 128;

		/// <summary>Ad types reported as loaded: none in the program (a test playing the SDK may set some).</summary>
		public static int LoadedTypes;

		public static IInterstitialAdListener InterstitialListener { get; private set; }
		public static IRewardedVideoAdListener RewardedVideoListener { get; private set; }

		public static void initialize(string appKey, int adTypes, bool hasConsent) { }

		public static void setInterstitialCallbacks(IInterstitialAdListener listener) { InterstitialListener = listener; }

		public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { RewardedVideoListener = listener; }

		public static bool isLoaded(int adTypes) { return (LoadedTypes & adTypes) != 0; }

		public static bool show(int adTypes) { return isLoaded(adTypes); }
	}
}
