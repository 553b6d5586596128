// Stand-in for Unity Ads (UnityEngine.Advertisements.ShowResult): the outcome of a show.
namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}
}
