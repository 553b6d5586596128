/// <summary>
/// Whether an item of the bonus panel can be bought: Can - yes, NoCurrency - not enough currency,
/// NoCan - the item is blocked now.
/// </summary>
public enum BuyCondition
{
    None,
    Can,
    NoCurrency,
    NoCan
}
