/// <summary>
/// Combines damage receiving, life events, health, armor and damage flags, and adds SetDefault.
/// </summary>
public interface ILifeControl : IDamageReceiver, ILifeEvents, ILife, IDamageMisc, IDamageEvents,IDamageTypeMisc, IHealth,IArmor
{
    void SetDefault();
}
