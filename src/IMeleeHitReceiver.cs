/*
 * Receives a melee RaycastHit and a direction, both by ref, and returns a bool.
 */
using UnityEngine;

public interface IMeleeHitReceiver
{
    bool SetMeleeHit(ref RaycastHit hit, ref Vector3 dir);
}
