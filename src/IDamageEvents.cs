/// <summary>
/// Events raised before and after damage is taken, each passing the MonoBehaviour sender and
/// DamageArgs.
/// </summary>
public interface IDamageEvents
{
    event MonoBehaviourEventHandler<DamageArgs> PreTakenDamage;

    event MonoBehaviourEventHandler<DamageArgs> AfterTakenDamage;
}
