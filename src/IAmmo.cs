/// <summary>
/// Состояние патронов оружия.
/// </summary>
public interface IAmmo
{
    /// <summary>
    /// В обойме нет патронов.
    /// </summary>
    bool IsEmptyCage { get; }

    /// <summary>
    /// Обойма полная.
    /// </summary>
    bool IsFullCage { get; }

    /// <summary>
    /// Патронов нет совсем: ни в обойме, ни в запасе.
    /// </summary>
    bool IsFullEmpty { get; }
}
