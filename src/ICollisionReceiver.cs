/*
 * Takes a Unity Collision as a hit and returns a bool result.
 */
using UnityEngine;

public interface ICollisionReceiver
{
    bool SetCollisionHit(Collision hit);
}
