/*
 * Exposes an overall position and rotation, plus visual, physics and max bounds in both world and
 * local form.
 */
using UnityEngine;

public interface ITotalBounds
{
    Vector3 TotalPosition { get; }

    Quaternion TotalRotation { get; }

    Bounds VisualBounds { get; }

    Bounds PhysicsBounds { get; }

    Bounds MaxBounds { get; }

    Bounds LocalVisualBounds { get; }

    Bounds LocalPhysicsBounds { get; }

    Bounds LocalMaxBounds { get; }
}
