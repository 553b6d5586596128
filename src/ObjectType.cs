/// <summary>
/// Map object kinds: shops, a house and an ATM, with LAST as the final value.
/// </summary>
public enum ObjectType
{
    WEAPON_SHOP,
    MASKS_SHOP,
    HOUSE,
    CARS_SHOP,
    CLOTHES_SHOP,
    AID_SHOP,
    ATM,
    LAST
}
