/*
 * Models a weapon item that can be bought for money or gems. GetStatus gates Buy by checking, in
 * order, availability, whether the item is already owned, and whether the player has enough of the
 * chosen currency. A purchase subtracts the price, grants ammo and the skin through the player's
 * weapon controller, and records the item in the house when one exists. It then raises the static
 * BuyEvent with the weapon's subtype and kind. ShopWeaponCategory takes its ID and Name from
 * static weapon data keyed by its subtype and then initializes each of its models.
 */
using UnityEngine;

namespace House
{

    [System.Serializable]
    public class ShopWeapon : WeaponModel, IShopModel
    {
        public int AddCountAmmo;

        public int PriceMoney;
        public int PriceGems;

        public CurrencyType CurrentCurrency;

        public static event System.Action<WeaponsSubTypes, WeaponsKinds> BuyEvent;

        public ShopWeapon() { }


        public CurrencyType GetCurrency()
        {
            return CurrentCurrency;
        }

        public int GetPrice(CurrencyType Currency)
        {
            // Any currency other than MONEY gets the gem price.
            return Currency == CurrencyType.MONEY ? PriceMoney : PriceGems;
        }

        public bool Buy(CurrencyType Currency)
        {
            // Buy never deducts anything unless GetStatus reports CanBuy, so a caller can call it
            // freely and read the bool result.
            if (GetStatus(Currency) == StatusModelShop.CanBuy)
            {
                InnerBuy(Currency);

                return true;
            }

            return false;
        }

        void InnerBuy(CurrencyType Currency)
        {
            // A currency value that is neither MONEY nor GEMS deducts nothing but still grants the
            // item.
            if(Currency == CurrencyType.MONEY)
            {
                PlayerController.I.ControlCurrency.Money -= PriceMoney;
            }
            else if (Currency == CurrencyType.GEMS)
            {
                PlayerController.I.ControlCurrency.Gems -= PriceGems;
            }


            // This check runs before AddSkin, so it reflects ownership from before this purchase.
            bool isBought = PlayerController.I.ControlWeapon.CheckAvailable(Kind, ADD_ID);
            // If the skin is not yet available, the ammo grant is doubled. For example,
            // AddCountAmmo 10 grants 20 on the first purchase and 10 after that.
            int AddAmmoKoeff = isBought ? 1 : 2;

            PlayerController.I.ControlWeapon.AddWeaponAmmo(Kind, AddCountAmmo * AddAmmoKoeff);
            PlayerController.I.ControlWeapon.AddSkin(Kind, ADD_ID);

            // The house record is skipped when no house controller instance exists, for example
            // outside the house scene.
            if (ControllerHouse.I)
                ControllerHouse.I.Weapons.AddItem(Kind, ADD_ID);

            int sub;

            // The weapon kind is mapped to its subtype through static data so that event listeners
            // receive both values.
            StaticDataObjects.Weapons.SubtypeByType((int)Kind, out sub);

            WeaponsSubTypes type = (WeaponsSubTypes)sub;


            if (BuyEvent != null)
                BuyEvent(type, Kind);
        }

        public StatusModelShop GetStatus(CurrencyType Currency)
        {
            // The order matters: an unavailable item reports Unavailable even if it is owned, and
            // ownership is checked before funds. With Money 100 and PriceMoney 100 the result is
            // CanBuy, because the comparison is >=.
            if (Available == 0)
                return StatusModelShop.Unavailable;

            if (IsBought())
                return StatusModelShop.Bought;

            if (Currency == CurrencyType.MONEY)
            {
                return PlayerController.I.ControlCurrency.Money >= PriceMoney ? StatusModelShop.CanBuy : StatusModelShop.NoCanBuyForCurrency;
            }
            else if (Currency == CurrencyType.GEMS)
            {
                return PlayerController.I.ControlCurrency.Gems >= PriceGems ? StatusModelShop.CanBuy : StatusModelShop.NoCanBuyForCurrency;
            }


            // This is reached only for a currency that is neither MONEY nor GEMS.
            return StatusModelShop.NoCanBuyForCurrency;
        }


        public bool IsBought()
        {
            var weap = PlayerController.I.ControlWeapon;

            // A positive ADD_ID marks a skin entry, which counts as bought once the skin is owned.
            // Otherwise the entry sells ammo, and it counts as bought while ammo is full, which
            // blocks further purchases until some ammo is used.
            return ADD_ID > 0 ? weap.CheckSkin(Kind, ADD_ID) : weap.IsFullAmmo(Kind);
        }
    }

    [System.Serializable]
    public class ShopWeaponCategory : TemplateCategory<ShopWeapon>
    {
        public WeaponsSubTypes Category;

        public ShopWeaponCategory() { }

        public override void Init()
        {
            // ID and Name are set first, then each model is initialized.
            IdentifierClass data = StaticDataObjects.Weapons.GetData<IdentifierClass>((int)Category);

            ID = data.ID;
            Name = data.Name;

            for (int i = Models.Count - 1; i >= 0; i--)
            {
                Models[i].Init();
            }
        }
    }
}
