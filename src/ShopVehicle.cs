/*
 * Vehicle item sold in the cars shop, with money and gem prices. Buy checks GetStatus and takes
 * payment in InnerBuy. It then asks ControllerShopVehicles to spawn this vehicle in the zone with
 * ID 1 and seat the player. IsBought always returns false, so a vehicle never shows as Bought and
 * can be bought again.
 */
using System;

[Serializable]
public class ShopVehicle : VehicleModel, IShopModel
{
    public int PriceMoney;
    public int PriceGems;
    public CurrencyType CurrentCurrency;
    
    /// <summary>
    /// Action for analytics
    /// </summary>
    public static event Action BuyEvent;

    #region IShopModel
    public CurrencyType GetCurrency()
    {
        return CurrentCurrency;
    }

    /// <summary>
    /// Any currency other than MONEY returns the gem price.
    /// </summary>
    public int GetPrice(CurrencyType Currency)
    {
        return (Currency == CurrencyType.MONEY) ? PriceMoney : PriceGems;
    }

    /// <summary>
    /// Returns false without charging when the status is not CanBuy. Otherwise it returns the spawn
    /// result from ControllerShopVehicles.Buy.
    /// </summary>
    public bool Buy(CurrencyType Currency)
    {
        if (GetStatus(Currency) == StatusModelShop.CanBuy)
        {
            InnerBuy(Currency);
            return ControllerShopVehicles.I.Buy(1 , this);
        }

        return false;
    }
    /// <summary>
    /// Only the passed currency is charged, and BuyEvent carries no item data.
    /// </summary>
    private void InnerBuy(CurrencyType Currency)
    {
        if (Currency == CurrencyType.MONEY)
        {
            MonoSingleton<PlayerController>.I.ControlCurrency.Money -= PriceMoney;
        }

        if (Currency == CurrencyType.GEMS)
        {
            MonoSingleton<PlayerController>.I.ControlCurrency.Gems -= PriceGems;
        }
                
        if(BuyEvent != null)
        {
            BuyEvent();
        }
    }

    private string GetNameForAnalytics(int cat, int type)
    {
        CategoryVehicle c = (CategoryVehicle)cat;
        switch (c)
        {
            case CategoryVehicle.CAR:
                return ((CarsKinds)type).ToString();
            case CategoryVehicle.MOTORCYCLE:
                {
                    return ((MotoKinds)type).ToString();
                }
        }

        return string.Empty;
    }

    /// <summary>
    /// Uses the same order as the clothes item: unavailable, bought, then affordability with &gt;=.
    /// For example, 50 gems against PriceGems 50 gives CanBuy.
    /// </summary>
    public StatusModelShop GetStatus(CurrencyType Currency)
    {
        if (Available == 0)
        {
            return StatusModelShop.Unavailable;
        }
        else if (IsBought())
        {
            return StatusModelShop.Bought;
        }
        else
        {
            if (Currency == CurrencyType.MONEY)
            {
                return (MonoSingleton<PlayerController>.I.ControlCurrency.Money >= PriceMoney) ? StatusModelShop.CanBuy : StatusModelShop.NoCanBuyForCurrency;
            }
            else if (Currency == CurrencyType.GEMS)
            {
                return (MonoSingleton<PlayerController>.I.ControlCurrency.Gems >= PriceGems) ? StatusModelShop.CanBuy : StatusModelShop.NoCanBuyForCurrency;
            }

            return StatusModelShop.NoCanBuyForCurrency;
        }
    }

    public bool IsBought()
    {
        return false;
    }
    #endregion

}
