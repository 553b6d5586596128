// Stand-in for the Appodeal ad SDK (AppodealAds.Unity.Common.IRewardedVideoAdListener): the listener interface the game implements.
namespace AppodealAds.Unity.Common
{
	public interface IRewardedVideoAdListener
	{
		void onRewardedVideoLoaded(bool precache);
		void onRewardedVideoFailedToLoad();
		void onRewardedVideoShown();
		void onRewardedVideoFinished(double amount, string name);
		void onRewardedVideoClosed(bool finished);
	}
}
