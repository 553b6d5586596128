/*
 * Effect target with an owner and a CanTakeEffects flag; it accepts one effect or an array of
 * effects for a target GameObject.
 */
using UnityEngine;

public interface IEffectReceiver
{
    IOwner Owner { get; }

    bool CanTakeEffects { get; }

    void SetEffects(MyEffect[] effects,GameObject target);

    void SetEffect(MyEffect effect, GameObject target);
    
}
