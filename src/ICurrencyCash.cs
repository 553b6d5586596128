/// <summary>
/// Read-write integer balances for two currencies, Money and Gems.
/// </summary>
public interface ICurrencyCash 
{
    int Money { get; set; }

    int Gems { get; set; }
}
