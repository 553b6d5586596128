/*
 * Holds references to mission UI texts, images, a progress slider and mission sprites; apart from
 * setting a flag on first enable, it does nothing with them.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrentTaskControl : MonoBehaviour 
{
    [Header("UI:")]
    public Text NameNPCText;
	public Text MissionText;
    public Text DescriptionText;
	public Image MissionIcon;
	public Slider MissionProgressSlider;
	public Text MissionProgressText;
    public Text MissionTimeText;

	[Header("Gifts panel:")]
	public Text MoneyGiftText;
	public Text AmmoGiftText;
	public Image WeaponGiftImage;

	[Header("Sprites:")]
	public Sprite[] MissionSprites;

	private bool isMissionSet;

	private void Awake() 
	{

	}

	private void OnEnable() 
	{
		// The flag stays true across later enables.
		if(!isMissionSet)
        {
            isMissionSet = true;
        }
	}
}
