/*
 * Standalone buy button that shows either a price with a currency icon or a text message. SetPrice
 * and SetMessage each replace the click callback, which runs on release.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopBuyButton : MonoBehaviour
{   
    public Image ImgButton;

    public Text PriceText;
    public Image IconCurrency;
    public Text Message;

    public UIPointerDownUpElements ButtonTrigger;

    private System.Action callback;


    void Awake()
    {
        ButtonTrigger.Callback += OnClickButtonTrigger;
    }

    void OnClickButtonTrigger(int id, bool status)
    {
        if (!status)
        {
            if (callback != null)
                callback();
        }
    }

    /// <summary>
    /// Any currency other than MONEY shows the gems sprite. With the default null callback, a click
    /// does nothing.
    /// </summary>
    public void SetPrice(int price, System.Action call = null, CurrencyType currency = CurrencyType.MONEY)
    {
        PriceText.text = price.ToString();
        IconCurrency.sprite = (currency == CurrencyType.MONEY) ? SpriteData.I.Money : SpriteData.I.Gems;
        callback = call;

        PriceText.enabled = true;
        IconCurrency.enabled = true;
        Message.enabled = false;
    }

    /// <summary>
    /// The price text and currency icon are hidden in favor of the message, and the callback is
    /// replaced even when null.
    /// </summary>
    public void SetMessage(string message, System.Action call = null)
    {
        Message.text = message;

        PriceText.enabled = false;
        IconCurrency.enabled = false;
        Message.enabled = true;

        callback = call;
    }
}
