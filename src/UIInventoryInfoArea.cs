/*
 * Each time the object is enabled, copies the player's money, health and armor ratios and the
 * first-aid and armor kit counts into the UI. Each source is read only when its singleton's Can is
 * true; otherwise those widgets keep their previous values.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIInventoryInfoArea : MonoBehaviour
{
    [SerializeField]
    private UILabelWithIncrementEffect m_Money;
    [SerializeField]
    private UISlider m_HP;
    [SerializeField]
    private UISlider m_Armor;
    [SerializeField]
    private Text m_AidText;
    [SerializeField]
    private Text m_ArmorText;

    private void OnEnable()
    {
        if (MonoSingleton<PlayerController>.Can)
        {
            PlayerController player = MonoSingleton<PlayerController>.I;
            int money = player.ControlCurrency.Money;
            m_Money.Set(money, money);
            m_HP.Set(player.LifeControl.HealthRatioValueToMax);
            m_Armor.Set(player.LifeControl.ArmorRatioValueToMax);
        }

        if (KitControl.Can)
        {
            KitControl kit = KitControl.I;
            m_AidText.text = kit.FirstAidKitCount.ToString();
            m_ArmorText.text = kit.ArmorKitCount.ToString();
        }
    }
}
