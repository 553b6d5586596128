using UnityEngine;

/// <summary>
/// The player's GDPR answer, kept in PlayerPrefs: 1 - consent to personalised ads, 0 - no answer
/// or refusal. AppodealAdCernel passes consent to the ad SDK only when it is 1.
/// </summary>
public static class HandlerGDPR
{
    private const string KEY = "GDPR";

    public static int GDPR
    {
        get { return PlayerPrefs.GetInt(KEY, 0); }
        set { PlayerPrefs.SetInt(KEY, value); }
    }
}
