/*
 * Top bar of the game HUD with the player's money. While enabled, the label follows the player's
 * money (PlayerController.ControlCurrency.ChangeMoney) and counts up or down to each new amount.
 */
using UnityEngine;

public class InfoBar : MonoBehaviour
{
    public UILabelWithIncrementEffect MoneyLabel;

    private void OnEnable()
    {
        if (!MonoSingleton<PlayerController>.Can || MoneyLabel == null)
            return;

        PlayerController.CurrencyControl currency = MonoSingleton<PlayerController>.I.ControlCurrency;
        currency.ChangeMoney -= OnChangeMoney;
        currency.ChangeMoney += OnChangeMoney;
        int money = currency.Money;
        MoneyLabel.Set(money, money);
    }

    private void OnDisable()
    {
        if (MonoSingleton<PlayerController>.Can)
        {
            MonoSingleton<PlayerController>.I.ControlCurrency.ChangeMoney -= OnChangeMoney;
        }
    }

    private void OnChangeMoney(int from, int value)
    {
        MoneyLabel.Set(from, value);
    }
}
