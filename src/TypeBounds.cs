/*
 * Bounds kinds: physics, visual or combined.
 */
using UnityEngine;

public enum TypeBounds
{
    Physics,
    Visual,
    Combine
}
