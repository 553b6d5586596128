/// <summary>
/// Данные выстрела, которые оружие передаёт снаряду: владелец, скорость, урон, импульс и дальность.
/// </summary>
public struct ProjectileData
{
    public IOwner Owner;
    public float Speed;
    public float Damage;
    /// <summary>
    /// Логический импульс: сколько целей снаряд ещё может пробить; 0 - снаряд остановлен.
    /// </summary>
    public float Impulse;
    /// <summary>
    /// Снаряд долетает мгновенно, на всю дальность за один кадр.
    /// </summary>
    public bool Instantly;
    public float MaxDistance;

    /// <param name="instantly">Мгновенный выстрел разрешён (у игрока); сработает, если оружие это позволяет.</param>
    public void Init(WeaponInfo info, bool instantly)
    {
        Speed = info.Speed;
        Damage = info.Damage;
        Impulse = info.Impulse;
        MaxDistance = info.MaxDistance;
        Instantly = instantly && info.CanInstantly;
    }
}
