/*
 * Keeps the rate button visible and, when it is pressed, opens the app's store page on Android or
 * iOS.
 */
using UnityEngine;
using Obfuscator.Attribute;
using UnityEngine.UI;

public class RateButton : MonoBehaviour
{
    void Awake()
    {
        this.gameObject.SetActive(true);
    }

    [DoNotRename]
	public void DoAction()
    {
        // The platform is checked at runtime, and any other platform does nothing.
        if(Application.platform == RuntimePlatform.Android)
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
            Application.OpenURL("https://itunes.apple.com/ru/app/example-app/id0000000000");
    }
}
