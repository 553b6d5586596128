/*
 * Abstract base for collision handling that carries a collision effects object.
 */
using UnityEngine;

public abstract class VehicleCollisionBase
{
    public VehicleCollisionEffectsBase Effects;
}
