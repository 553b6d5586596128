/*
 * Clothing item models for the house and the clothes shop. ClothModel takes its stats, prefab and
 * identifier data from StaticDataObjects.Clothes by Kind. ShopCloth adds prices and a purchase
 * flow in which GetStatus must report CanBuy before any currency is taken. InnerBuy then charges
 * the chosen currency, gives the item to the player and puts it in a slot, adds it to the house
 * wardrobe and reports the item's subtype through BuyEvent.
 */
using System;
using UnityEngine;

namespace House
{
    [System.Serializable]
    public class ClothModel : Model
    {
        public ClothKinds Kind;
        public override Stats[] ViewStats()
        {
            return StaticDataObjects.Clothes.ViewStats(Kind);
        }

        /// <summary>
        /// Returns a new instance owned by the caller, or null when no prefab exists for this Kind.
        /// </summary>
        public override GameObject GetObject()
        {
            GameObject go = StaticDataObjects.Clothes.GetPrefab((int)Kind, 1);
            return go == null ? null : UnityEngine.Object.Instantiate(go);
        }

        public override string GetCount()
        {
            return string.Empty;
        }

        /// <summary>
        /// Fills the model through Clone from the identifier record for this Kind.
        /// </summary>
        public override void Init()
        {
            Clone(StaticDataObjects.Clothes.GetInfo<IdentifierClass>((int)Kind));
        }
    }

    [System.Serializable]
    public class ShopCloth : ClothModel, IShopModel
    {
        /// <summary>
        /// Action for analytics
        /// </summary>
        public static event Action<ClothesSubTypes> BuyEvent;

        public int PriceMoney;
        public int PriceGems;
        public CurrencyType CurrentCurrency;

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
            return Currency == CurrencyType.MONEY ? PriceMoney : PriceGems;
        }

        public bool Buy(CurrencyType Currency)
        {
            if (GetStatus(Currency) == StatusModelShop.CanBuy)
            {
                InnerBuy(Currency);
                return true;
            }

            return false;
        }
        /// <summary>
        /// Only the passed currency is charged. The subtype sent with BuyEvent is read back from
        /// static data using Kind.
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

            MonoSingleton<PlayerController>.I.ControlCloth.AddClothesAndSetInSlot(Kind);

            ControllerHouse.I.Clothes.AddItem(Kind);

            int thirdType;
            StaticDataObjects.Clothes.SubtypeByType((int)Kind, out thirdType);
            ClothesSubTypes subType = (ClothesSubTypes)thirdType;
            if(BuyEvent != null)
            {
                BuyEvent((ClothesSubTypes)thirdType);
            }
        }

        /// <summary>
        /// Checks run in order: unavailable, already owned, then affordability in the chosen
        /// currency. The check uses &gt;=, so 100 money against PriceMoney 100 gives CanBuy. A
        /// currency other than MONEY or GEMS gives NoCanBuyForCurrency.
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

        /// <summary>
        /// Ownership comes from the player's clothing state, not from this model.
        /// </summary>
        public bool IsBought()
        {
            return MonoSingleton<PlayerController>.I.ControlCloth.GetClothStatus(Kind);
        }
        #endregion
    }
}
