using System;
using House;

/// <summary>
/// Shop controller for everyone cloth, not just weapons
/// </summary>
public sealed class ControllerShopClothes : ControllerShop<ShopClothCategory, ShopCloth>
{
    #region ControllerShop
    protected override void Init()
    {
        Type = ShopType.CLOTHES;
        WelcomeMessage = StaticData.RUL ? "ВЫ ХОТИТЕ ЗАЙТИ В МАГАЗИН ОДЕЖДЫ?" : "DO YOU WANT TO ENTER CLOTHES SHOP?";
        statusMessage = new string[]
        {
                StaticData.RUL ? "Недоступно" : "Unavailable",
                string.Empty,
                StaticData.RUL ? "Куплено" : "Bought",
                string.Empty
        };

        ControllerEnterToBuilding.I.RegistryController(ObjectType.CLOTHES_SHOP, this);
    }
    #endregion


    /// <summary>
    /// Return description of cloth by type
    /// </summary>
    public ShopCloth SelectModelWeaponByType(ClothesSubTypes subType, ClothKinds type)
    {
        return SelectItem((int)subType, (int)type, 0);
    }

} // End class
