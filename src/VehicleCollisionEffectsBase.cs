/*
 * Collision effects base whose Set runs the subclass's sounds first and then its visual effects.
 */
using UnityEngine;
public abstract class VehicleCollisionEffectsBase
{
    protected abstract void Sounds();
    protected abstract void VisualEffects();

    public void Set()
    {
        Sounds();
        VisualEffects();
    }
}
