/// <summary>
/// Валюта покупки. Значения — номера кнопок покупки в магазине (UIShopAndHouse.BuyButtons).
/// </summary>
public enum CurrencyType
{
    /// <summary>
    /// Деньги
    /// </summary>
    MONEY = 0,
    /// <summary>
    /// Кристаллы
    /// </summary>
    GEMS = 1,
    /// <summary>
    /// Просмотр рекламы вместо оплаты (бонусы)
    /// </summary>
    ALTERMONEY = 2
}
