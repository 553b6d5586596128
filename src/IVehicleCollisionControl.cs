/*
 * Vehicle collision settings that add a heavy flag.
 */
using UnityEngine;

public interface IVehicleCollisionControl :ICollisionControl
{
    bool IsHeavy { get; }
}
