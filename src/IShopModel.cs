 /// <summary>
 /// Shop item contract: price, status and purchase are each queried per CurrencyType, alongside the
 /// model and a bought check.
 /// </summary>
 public interface IShopModel
 {
     CurrencyType GetCurrency();

    Model GetModel { get; }

     bool Buy(CurrencyType Currency);

     StatusModelShop GetStatus(CurrencyType Currency);

     bool IsBought();

     int GetPrice(CurrencyType Currency);
 }
 public enum StatusModelShop
 {
     Unavailable,
     NoCanBuyForCurrency,
     Bought,
     CanBuy
 }
