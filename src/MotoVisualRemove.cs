/*
 * Ways a motorcycle visual is removed or kept.
 */
using UnityEngine;

public enum MotoVisualRemove
{ 
    Force,
    Standart,
    Fall,
    StayStill,
    ToPool,
    Remove
}
