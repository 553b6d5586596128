/*
 * Shows the mission-complete panel with coin and ammo rewards. A reward's text and image are
 * hidden when its amount is zero or below, and its number is written only when shown.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class UIMissionCompletedInfo : IPanelElementUI
{
    public Text RewardCoinsText;
    public Text RewardAmmoText;

    public Image RewardCoinsImage;
    public Image RewardAmmoImage;

    public void Set(int coins = 0, int ammo = 0)
    {
        bool c = coins > 0;
        bool a = ammo > 0;

        RewardCoinsText.enabled = c;
        RewardCoinsImage.enabled = c;
        RewardAmmoText.enabled = a;
        RewardAmmoImage.enabled = a;

        if (c)
            RewardCoinsText.text = coins.ToString();

        if (a)
            RewardAmmoText.text = ammo.ToString();

        Active(true);
    }
}
