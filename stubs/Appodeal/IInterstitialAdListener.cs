// Stand-in for the Appodeal ad SDK (AppodealAds.Unity.Common.IInterstitialAdListener): the listener interface the game implements.
namespace AppodealAds.Unity.Common
{
	public interface IInterstitialAdListener
	{
		void onInterstitialLoaded(bool isPrecache);
		void onInterstitialFailedToLoad();
		void onInterstitialShown();
		void onInterstitialClosed();
		void onInterstitialClicked();
	}
}
