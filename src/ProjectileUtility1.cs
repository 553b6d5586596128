/*
 * Raycast helpers: a shared comparer that orders RaycastHit values by distance, and a HitInfo
 * struct that bundles one hit with its direction, impulse and the objects involved.
 * ProjectileUtility builds a HitInfo from a Projectile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HitsUtility : IComparer<RaycastHit>
{
    /// <summary>
    /// A single instance made by the static constructor; passed to Array.Sort, it puts the nearest
    /// hit first.
    /// </summary>
    public static IComparer<RaycastHit> CompareByDistance;
    static HitsUtility()
    {
        CompareByDistance = new HitsUtility();
    }

    public int Compare(RaycastHit x, RaycastHit y)
    {
        return x.distance.CompareTo(y.distance);
    }

 
}

public struct HitInfo
{
    public RaycastHit Hit;
    public Vector3 Direction;
    public Vector3 Position;
    public float LogicImpulse;
    public GameObject Target;
    public GameObject Subject;
    public GameObject PartTarget;

    public HitInfo(GameObject subject, ref RaycastHit hit, Vector3 dir, float impulse)
    {
        Hit = hit;
        Direction = dir;
        LogicImpulse = impulse;
        Position = hit.point;
        // Unity's RaycastHit.transform belongs to the hit Rigidbody when there is one, so Target
        // can be a parent of PartTarget.
        Target = hit.transform.gameObject;
        Subject = subject;
        PartTarget = hit.collider.gameObject;
    }
}

public class ProjectileUtility
{
    public static HitInfo GetProjectileHitInfo(Projectile Proj, ref RaycastHit hit)
    {
        return new HitInfo(Proj.GO, ref hit, Proj.Direction, Proj.Data.Impulse);
    }
}
