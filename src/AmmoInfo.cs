/// <summary>
/// Снимок патронов оружия: в обойме, в запасе, всего.
/// </summary>
public struct AmmoInfo
{
    /// <summary>
    /// Патронов в обойме.
    /// </summary>
    public int CurCountAmmoInCage;

    /// <summary>
    /// Патронов в запасе (вне обоймы).
    /// </summary>
    public int CountAmmo;

    /// <summary>
    /// Размер обоймы.
    /// </summary>
    public int MaxCountAmmoInCage;

    /// <summary>
    /// Бесконечные патроны: запас не расходуется.
    /// </summary>
    public bool UnlimitAmmo;

    /// <summary>
    /// Всего патронов: обойма и запас.
    /// </summary>
    public int FullAmmo { get { return CurCountAmmoInCage + CountAmmo; } }

    /// <summary>
    /// Сколько полных обойм во всех патронах.
    /// </summary>
    public int CountFullAmmoCages { get { return MaxCountAmmoInCage > 0 ? FullAmmo / MaxCountAmmoInCage : 0; } }

    public override string ToString()
    {
        return CurCountAmmoInCage + "/" + (UnlimitAmmo ? "-" : CountAmmo.ToString());
    }
}
