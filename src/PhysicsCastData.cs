/*
 * Options of one physics query, set in the inspector or from code. CastHitsInfo uses TypeCast and
 * CountCast (Raycast/BoxCast/SphereCast/CapsuleCast, the nearest hit or all of them), and
 * OverlapCollidersInfo uses TypeOverlap (OverlapBox/OverlapSphere/OverlapCapsule). The first point
 * is Target1's position when Target1 is set, else Position1; the second (capsule) likewise from
 * Target2/Position2. A zero Direction falls back to Target1's forward.
 */
using System;
using UnityEngine;

[Serializable]
public class PhysicsCastData
{
    public PhysicsCast TypeCast = PhysicsCast.Sphere;
    public PhysicsCountCast CountCast = PhysicsCountCast.All;
    public PhysicsOverlap TypeOverlap = PhysicsOverlap.Sphere;

    public Transform Target1;
    public Transform Target2;
    public Vector3 Position1;
    public Vector3 Position2;
    public Vector3 Direction = Vector3.forward;

    public float Radius = 0.5f;
    public float Distance = Mathf.Infinity;
    /// <summary>
    /// Box half size; its rotation is Orientation, or Target1's rotation when UseTargetRotation.
    /// </summary>
    public Vector3 HalfExtents = new Vector3(0.5f, 0.5f, 0.5f);
    public Quaternion Orientation = Quaternion.identity;
    public bool UseTargetRotation;

    public LayerMask Mask = -1;
    public QueryTriggerInteraction Trigger = QueryTriggerInteraction.Ignore;

    public PhysicsCastData() { }

    public PhysicsCastData(PhysicsCast typeCast, PhysicsCountCast countCast, float radius, float distance, int mask)
    {
        TypeCast = typeCast;
        CountCast = countCast;
        Radius = radius;
        Distance = distance;
        Mask = mask;
    }

    public Vector3 Point1
    {
        get { return Target1 != null ? Target1.position : Position1; }
    }

    public Vector3 Point2
    {
        get { return Target2 != null ? Target2.position : Position2; }
    }

    /// <summary>
    /// Centre of the overlap shape: the first point, or the middle of the capsule.
    /// </summary>
    public Vector3 Center
    {
        get { return TypeOverlap == PhysicsOverlap.Capsule ? (Point1 + Point2) * 0.5f : Point1; }
    }

    public Vector3 Dir
    {
        get
        {
            if (Direction.sqrMagnitude > 0f)
                return Direction;
            return Target1 != null ? Target1.forward : Vector3.forward;
        }
    }

    public Quaternion Rotation
    {
        get { return UseTargetRotation && Target1 != null ? Target1.rotation : Orientation; }
    }

    /// <summary>
    /// The ray gives the origin and the direction; Target1 is cleared so the origin is used.
    /// </summary>
    public void SetFromRay(Ray ray)
    {
        Target1 = null;
        Position1 = ray.origin;
        Direction = ray.direction;
    }

    public void SetFromRay(Ray ray, float distance)
    {
        SetFromRay(ray);
        Distance = distance;
    }

    public Ray GetRay()
    {
        return new Ray(Point1, Dir);
    }
}
