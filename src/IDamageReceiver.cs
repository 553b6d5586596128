using UnityEngine;

/// <summary>
/// Получатель урона
/// </summary>
public interface IDamageReceiver
{
    /// <summary>
    /// Урон сейчас может быть получен (жив и не неуязвим)
    /// </summary>
    bool CanDamage { get; }

    void SetDamage(IncomeDamageInfo info);

    /// <summary>
    /// Урон без источника и владельца
    /// </summary>
    void SetDamage(float damage);

    /// <summary>
    /// Убить сразу. source - убивший объект (его IOwner становится владельцем урона);
    /// ignoreProtection - убить даже бессмертного и неуязвимого.
    /// </summary>
    void Kill(GameObject source, bool ignoreProtection = false);
}
