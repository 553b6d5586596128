/*
 * Receives a ranged hit and direction, may change the impulse through its ref parameter, and
 * returns a bool.
 */
using UnityEngine;

public interface IRangeHitReceiver
{
    bool SetRangeHitAbsorbLogicImpulse(RaycastHit hit, Vector3 dir,ref float impulse);
}
