// Stand-in for the in-app browser plug-in (InAppBrowser): opens no page; the open fails as a page that cannot load.
using UnityEngine;

/// <summary>
/// No browser is ever open. OpenURL opens nothing and reports, through the scene's
/// InAppBrowserBridge, that the page finished loading with an error, as the plug-in does when the
/// page cannot be reached.
/// </summary>
public static class InAppBrowser
{
	public struct DisplayOptions
	{
		public bool displayURLAsPageTitle;
		public string backButtonText;
		public string barBackgroundColor;
		public string textColor;
		public bool shouldStickToPortrait;
	}

	public static void OpenURL(string url, DisplayOptions displayOptions)
	{
		Debug.Log("InAppBrowser.OpenURL: " + url);
		InAppBrowserBridge bridge = Object.FindObjectOfType<InAppBrowserBridge>();
		if (bridge != null)
			bridge.onBrowserFinishedLoadingWithError.Invoke(url, "no in-app browser");
	}

	public static void CloseBrowser() { }

	public static bool IsInAppBrowserOpened() { return false; }
}
