// Stand-in for the in-app browser plug-in (InAppBrowserBridge): the scene component through which the browser reports to the game.
using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>The browser's events; the stand-in InAppBrowser raises onBrowserFinishedLoadingWithError only.</summary>
public class InAppBrowserBridge : MonoBehaviour
{
	[Serializable]
	public class BrowserLoadingCallback : UnityEvent<string> { }

	[Serializable]
	public class BrowserLoadingErrorCallback : UnityEvent<string, string> { }

	public BrowserLoadingCallback onBrowserFinishedLoading = new BrowserLoadingCallback();
	public BrowserLoadingErrorCallback onBrowserFinishedLoadingWithError = new BrowserLoadingErrorCallback();
	public UnityEvent onBrowserClosed = new UnityEvent();
	public UnityEvent onAndroidBackButtonPressed = new UnityEvent();
}
