/*
 * Gift contract with a Keys type, bounds and station info, and an Activation call.
 */
using UnityEngine;

public interface IGift
{
    Keys Type { get; }

    BoundsAndStation PhysicsInfo { get; }
    
    void Activation();
}
