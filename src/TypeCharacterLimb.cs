/*
 * Character body part kinds, from head to neck.
 */
using UnityEngine;

public enum TypeCharacterLimb
{
    Head,
    Hand,
    Leg,
    Foot,
    Arm,
    Body,
    Neck
}
