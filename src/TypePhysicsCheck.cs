/*
 * Physics check kinds: cast or overlap.
 */
using UnityEngine;

public enum TypePhysicsCheck
{
    Cast,
    Overlap
}
