/*
 * Results of a physics cast made with PhysicsCastData: Hits holds Count valid entries (the array
 * may be longer). With CountCast.One only the nearest hit is kept. A positive capacity gives a
 * fixed buffer filled without allocation (extra hits are lost); otherwise the buffer grows to fit.
 * Hits are not sorted.
 */
using UnityEngine;

/// <summary>
/// Holds the hits from one cast. Cast clears the count and chooses how to collect hits from
/// data.CountCast and the buffer kind set in the constructor. With CountCast.One it keeps only the
/// first result in slot 0. A fixed buffer is filled with the NonAlloc calls. Otherwise the results
/// of the All calls are copied into m_Hits, which grows to fit them.
/// </summary>
public class CastHitsInfo
{
    /// <summary>
    /// Starting size of a growable buffer; for example, new CastHitsInfo() and new CastHitsInfo(0)
    /// both start with 8 slots.
    /// </summary>
    private const int countDefCapacity = 8;

    private RaycastHit[] m_Hits;
    private int m_Count;
    /// <summary>
    /// Set once in the constructor: true only for a positive capacity, so new CastHitsInfo(4) keeps
    /// exactly 4 slots.
    /// </summary>
    private readonly bool m_Fixed;

    public CastHitsInfo() : this(-1) { }

    public CastHitsInfo(int capacity)
    {
        m_Fixed = capacity > 0;
        m_Hits = new RaycastHit[m_Fixed ? capacity : countDefCapacity];
    }

    public RaycastHit[] Hits { get { return m_Hits; } }

    public int Count { get { return m_Count; } }

    /// <summary>
    /// Reads the array directly without checking Count, so an index at or past Count returns a hit
    /// from an earlier cast.
    /// </summary>
    public RaycastHit this[int index] { get { return m_Hits[index]; } }

    public void Clear()
    {
        // Only the count is reset; the stored hits stay in the array.
        m_Count = 0;
    }

    /// <summary>
    /// Casts by the data and returns the number of hits.
    /// </summary>
    public int Cast(PhysicsCastData data)
    {
        // The count is reset before the null check, so null data leaves Count at 0.
        m_Count = 0;
        if (data == null)
            return 0;
        Vector3 p1 = data.Point1;
        Vector3 dir = data.Dir;
        float dist = data.Distance;
        int mask = data.Mask;
        var trigger = data.Trigger;
        // One hit is written to slot 0, which exists in both buffer kinds because a fixed buffer
        // has a positive size and a growable one starts at 8.
        if (data.CountCast == PhysicsCountCast.One)
        {
            RaycastHit hit;
            bool b;
            switch (data.TypeCast)
            {
                case PhysicsCast.Box:
                    b = Physics.BoxCast(p1, data.HalfExtents, dir, out hit, data.Rotation, dist, mask, trigger);
                    break;
                case PhysicsCast.Sphere:
                    b = Physics.SphereCast(p1, data.Radius, dir, out hit, dist, mask, trigger);
                    break;
                case PhysicsCast.Capsule:
                    b = Physics.CapsuleCast(p1, data.Point2, data.Radius, dir, out hit, dist, mask, trigger);
                    break;
                default:
                    b = Physics.Raycast(p1, dir, out hit, dist, mask, trigger);
                    break;
            }
            if (b)
            {
                m_Hits[0] = hit;
                m_Count = 1;
            }
            return m_Count;
        }
        // The NonAlloc calls return how many hits they wrote, at most the array length, so Count
        // never exceeds the fixed capacity.
        if (m_Fixed)
        {
            switch (data.TypeCast)
            {
                case PhysicsCast.Box:
                    m_Count = Physics.BoxCastNonAlloc(p1, data.HalfExtents, dir, m_Hits, data.Rotation, dist, mask, trigger);
                    break;
                case PhysicsCast.Sphere:
                    m_Count = Physics.SphereCastNonAlloc(p1, data.Radius, dir, m_Hits, dist, mask, trigger);
                    break;
                case PhysicsCast.Capsule:
                    m_Count = Physics.CapsuleCastNonAlloc(p1, data.Point2, data.Radius, dir, m_Hits, dist, mask, trigger);
                    break;
                default:
                    m_Count = Physics.RaycastNonAlloc(p1, dir, m_Hits, dist, mask, trigger);
                    break;
            }
            return m_Count;
        }
        // Each All call allocates a new array on every cast.
        RaycastHit[] all;
        switch (data.TypeCast)
        {
            case PhysicsCast.Box:
                all = Physics.BoxCastAll(p1, data.HalfExtents, dir, data.Rotation, dist, mask, trigger);
                break;
            case PhysicsCast.Sphere:
                all = Physics.SphereCastAll(p1, data.Radius, dir, dist, mask, trigger);
                break;
            case PhysicsCast.Capsule:
                all = Physics.CapsuleCastAll(p1, data.Point2, data.Radius, dir, dist, mask, trigger);
                break;
            default:
                all = Physics.RaycastAll(p1, dir, dist, mask, trigger);
                break;
        }
        // The buffer only grows and never shrinks: with 8 slots, a cast with 12 hits replaces it
        // with 12 slots, and a later cast with 3 hits keeps those 12 slots and sets Count to 3.
        if (all.Length > m_Hits.Length)
            m_Hits = new RaycastHit[all.Length];
        System.Array.Copy(all, m_Hits, all.Length);
        m_Count = all.Length;
        return m_Count;
    }
}
