/*
 * Read-only collision settings: whether collisions deal damage and a multiplier for that damage.
 */
using UnityEngine;

public interface ICollisionControl
{
    bool CanCollisionDamage { get; }

    float MultiplierCollisionDamage { get; }

}
