/*
 * Results of a physics overlap made with PhysicsCastData (TypeOverlap: box, sphere or capsule):
 * Colliders holds Count valid entries (the array may be longer). A positive capacity gives a
 * fixed buffer filled without allocation (extra colliders are lost); -1 or 0 lets the buffer grow
 * to fit.
 */
using UnityEngine;

public class OverlapCollidersInfo
{
    private const int countDefCapacity = 16;

    private Collider[] m_Colliders;
    private int m_Count;
    private readonly bool m_Fixed;

    public OverlapCollidersInfo() : this(-1) { }

    public OverlapCollidersInfo(int capacity)
    {
        m_Fixed = capacity > 0;
        m_Colliders = new Collider[m_Fixed ? capacity : countDefCapacity];
    }

    public Collider[] Colliders { get { return m_Colliders; } }

    public int Count { get { return m_Count; } }

    public Collider this[int index] { get { return m_Colliders[index]; } }

    public void Clear()
    {
        for (int i = 0; i < m_Count; i++)
            m_Colliders[i] = null;
        m_Count = 0;
    }

    /// <summary>
    /// Overlaps by the data and returns the number of colliders found.
    /// </summary>
    public int Cast(PhysicsCastData data)
    {
        Clear();
        if (data == null)
            return 0;
        Vector3 p1 = data.Point1;
        int mask = data.Mask;
        var trigger = data.Trigger;
        if (m_Fixed)
        {
            switch (data.TypeOverlap)
            {
                case PhysicsOverlap.Box:
                    m_Count = Physics.OverlapBoxNonAlloc(p1, data.HalfExtents, m_Colliders, data.Rotation, mask, trigger);
                    break;
                case PhysicsOverlap.Capsule:
                    m_Count = Physics.OverlapCapsuleNonAlloc(p1, data.Point2, data.Radius, m_Colliders, mask, trigger);
                    break;
                default:
                    m_Count = Physics.OverlapSphereNonAlloc(p1, data.Radius, m_Colliders, mask, trigger);
                    break;
            }
            return m_Count;
        }
        Collider[] all;
        switch (data.TypeOverlap)
        {
            case PhysicsOverlap.Box:
                all = Physics.OverlapBox(p1, data.HalfExtents, data.Rotation, mask, trigger);
                break;
            case PhysicsOverlap.Capsule:
                all = Physics.OverlapCapsule(p1, data.Point2, data.Radius, mask, trigger);
                break;
            default:
                all = Physics.OverlapSphere(p1, data.Radius, mask, trigger);
                break;
        }
        if (all.Length > m_Colliders.Length)
            m_Colliders = new Collider[all.Length];
        System.Array.Copy(all, m_Colliders, all.Length);
        m_Count = all.Length;
        return m_Count;
    }
}
