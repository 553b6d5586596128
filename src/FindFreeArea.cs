/*
 * Finds free spots where an object with known bounds can be placed. A search from a world position
 * asks the traffic manager for nearby lane points and tries the nearest ones first, doubling the
 * search radius up to ten times. Each lane point is tested by sweeping the object's box along the
 * lane segment with physics overlap checks. A separate path returns the nearest unoccupied preset
 * roof station. The lane-point list is a shared scratch buffer that GetArea refills and CheckArea
 * consumes. The roof stations must be initialised in OnAwake before roof queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FindFreeArea : MonoSingleton<FindFreeArea>
{
    /// <summary>
    /// A preset placement slot. Its pose is cached from the Station transform by Init, and
    /// TriggerCheck supplies the volume that must be empty.
    /// </summary>
    [System.Serializable]
    private class BoxTarget
    {
        [SerializeField]
        private Transform Station;

        [NonSerialized]
        public Vector3 Pos;
        [NonSerialized]
        public Quaternion Rot;
        
        [SerializeField]
        private BoxCollider TriggerCheck;

        /// <summary>
        /// Copies the station pose once. Pos and Rot are not serialized, so they stay at zero and
        /// default until this runs.
        /// </summary>
        public void Init()
        {
            Pos = Station.position;
            Rot = Station.rotation;
        }

        /// <summary>
        /// True when no non-trigger collider on any layer overlaps a box with TriggerCheck's
        /// world-bounds center and extents, oriented by its transform's rotation.
        /// </summary>
        public bool Available()
        {
            var bounds = TriggerCheck.bounds;

            return !Physics.CheckBox(bounds.center, bounds.extents, TriggerCheck.transform.rotation, ~0, QueryTriggerInteraction.Ignore);
        }
    }

    public Collider CLD;
    public Transform Target;
    public Collider TargetCLD;

    #region COORDS TEXTURES
    [SerializeField]
    private Transform m_TestPos, m_TargetTest;
    #endregion

    #region ROOFS
    [SerializeField]
    private BoxTarget[] m_RoofBuildingTargets;
    #endregion

    /// <summary>
    /// Scratch list of candidate lane points. GetArea clears and refills it, and CheckArea removes
    /// the points it rejects, so its contents only make sense within a single GetArea call.
    /// </summary>
    private List<PointInfo> m_Points = new List<PointInfo>(2048);

    /// <summary>
    /// Outer radius of the first search ring. Each failed attempt doubles it, so the rings are
    /// 0–50, 50–100, 100–200 and so on, up to 12800–25600 on the tenth try.
    /// </summary>
    [SerializeField]
    private float m_DistCheck = 50f;

    private Bounds GetBounds()
    {
        return CLD.bounds;
    }

    /// <summary>
    /// Number of cells in a square grid whose side is 3 + id. For example, id 0 gives 9 and id 2
    /// gives 25.
    /// </summary>
    private int CountChunks(int id)
    {
        return (3 + id) * (3 + id);
    }

    private void InitRoofBuildings()
    {
        for (int i = 0; i < m_RoofBuildingTargets.Length; ++i)
        {
            m_RoofBuildingTargets[i].Init();
        }
    }

    /// <summary>
    /// Linear scan for the entry in m_Points whose lane point lies closest to p1, compared by
    /// squared distance. It returns -1 when the list is empty, and on a tie it keeps the entry with
    /// the highest index because it scans backward with a strict comparison.
    /// </summary>
    private int GetClosestIndexPoint(TSMainManager manager, Vector3 p1)
    {
        int ind = -1;
        var lines = manager.lanes;
        float minDist = float.PositiveInfinity;

        for (int i = m_Points.Count - 1; i >= 0; --i)
        {
            var point = m_Points[i];
            Vector3 p2 = lines[point.Lane].Ps[point.Point].P;
            float sqrDist = (p1.x - p2.x) * (p1.x - p2.x) + (p1.y - p2.y) * (p1.y - p2.y) + (p1.z - p2.z) * (p1.z - p2.z);

            if (sqrDist < minDist)
            {
                ind = i;
                minDist = sqrDist;
            }
        }

        return ind;
    }

    /// <summary>
    /// The static entry points forward to the singleton when Can is true. Otherwise they report
    /// failure with a zero position and identity rotation.
    /// </summary>
    public static bool Static_GetArea(Vector3 pos, ITotalBounds target, out Vector3 outPos, out Quaternion outRot)
    {
        if(Can)
        {
            return I.GetArea(pos, target, out outPos, out outRot);
        }

        outPos = Vector3.zero;
        outRot = Quaternion.identity;
        return false;
    }

    public static bool Static_GetArea(Vector3 pos, GameObject target, out Vector3 outPos, out Quaternion outRot)
    {
        if(Can)
        {
            return I.GetArea(pos, target, out outPos, out outRot);
        }

        outPos = Vector3.zero;
        outRot = Quaternion.identity;
        return false;
    }

    public static bool Static_GetAreaOnRoofBuilding(Vector3 pos, out Vector3 outPos, out Quaternion outRot)
    {
        if(Can)
        {
            return I.GetAreaOnRoofBuilding(pos, out outPos, out outRot);
        }

        outPos = Vector3.zero;
        outRot = Quaternion.identity;
        return false;
    }

    /// <summary>
    /// Picks the nearest roof station whose check volume is currently empty, compared by squared
    /// distance to pos. If every station is occupied, or none exist, it returns false.
    /// </summary>
    public bool GetAreaOnRoofBuilding(Vector3 pos, out Vector3 outPos, out Quaternion outRot)
    {
        float minDist = float.PositiveInfinity;
        int ind = -1;

        for (int i = 0; i < m_RoofBuildingTargets.Length; ++i)
        {
            if(!m_RoofBuildingTargets[i].Available())
            {
                continue;
            }

            float dist = (m_RoofBuildingTargets[i].Pos - pos).sqrMagnitude;

            if(dist < minDist)
            {
                ind = i;
                minDist = dist;
            }
        }

        if (ind == -1)
        {
            outPos = Vector3.zero;
            outRot = Quaternion.identity;
            return false;
        }

        outPos = m_RoofBuildingTargets[ind].Pos;
        outRot = m_RoofBuildingTargets[ind].Rot;
        return true;
    }

    private TSMainManager manager
    { get { return TSMainManager.I; } }

    /// <summary>
    /// Tries lane points from nearest to farthest. A blocked point is removed from m_Points and the
    /// next nearest is tried, and the search stops at the first free one. The loop runs at most the
    /// starting Count times, so the list never empties while an index is still needed. Check
    /// returns true for "blocked", so the result is inverted. An empty list therefore returns
    /// false. When every point is blocked, outPos and outRot still hold the last probed pose, so
    /// callers must rely on the return value.
    /// </summary>
    private bool CheckArea(Vector3 pos, Vector3 right, Vector3 extents, out Vector3 outPos, out Quaternion outRot)
    {
        bool res = true;
        int ind = -1;

        var point = Vector3.zero;
        var rot = Quaternion.identity;

        for (int i = m_Points.Count; i > 0; --i)
        {
            ind = GetClosestIndexPoint(manager, pos);
            var point_info = m_Points[ind];
            res = Check(point_info, right, extents, out point, out rot);

            if (!res)
            {
                break;
            }

            m_Points.RemoveAt(ind);
        }

        outPos = point;
        outRot = rot;

        return !res;
    }

    public bool GetArea(Vector3 pos, GameObject target, out Vector3 outPos, out Quaternion outRot)
    {
        if (target == null)
        {
            outPos = Vector3.zero;
            outRot = Quaternion.identity;
            return false;
        }

        return GetArea(pos, target.GetComponent<ITotalBounds>(), out outPos, out outRot);
    }

    /// <summary>
    /// Places the object beside lanes near pos. On success, outPos is the box's base point and
    /// outRot faces along the lane.
    /// </summary>
    public bool GetArea(Vector3 pos, ITotalBounds b, out Vector3 outPos, out Quaternion outRot)
    {
        outPos = Vector3.zero;
        outRot = Quaternion.identity;

        if (b == null)
        {
            return false;
        }

        if (!manager)
        {
            return false;
        }

        float k_width_lane = manager.CommonWidthLane;

        Bounds b1 = b.MaxBounds;
        Vector3 extents = b1.extents;
        Quaternion rot = b.TotalRotation;
        Vector3 right = b1.Right();
        // Lateral offset from the lane point, widened on x by the common lane width. Check later
        // rotates it into the lane's frame, so x becomes sideways from the lane.
        right.x += k_width_lane;

        const int count_try = 10;
        bool exit = false;
        float dist = m_DistCheck;
        float prevDist = 0f;

        for (int i = 0; i < count_try && !exit; ++i)
        {
            m_Points.Clear();
            // The previous and current radius are passed together, so each try only gets points
            // from a new ring rather than rechecking the inner ones.
            manager.GetClosestPointsInfoToPoint(pos, m_Points, prevDist, dist);

            // No points in this ring: the ring widens and the try still counts, so a sparse area
            // can exhaust all ten tries.
            if (m_Points.Count <= 0)
            {
                prevDist = dist;
                dist = 2 * dist;
                continue;
            }

            exit = CheckArea(pos, right, extents, out outPos, out outRot);

            if (!exit)
            {
                prevDist = dist;
                dist = 2 * dist;
            }
        }
        
        return exit;
    }

    /// <summary>
    /// Returns true when the placement is blocked. A lane with fewer than two points is treated as
    /// blocked. The box is oriented along the lane direction at elem.Point and raised by extents.y
    /// * procentUp, so with the default of 1 its bottom rests at pos.
    /// </summary>
    private bool Check(PointInfo elem, Vector3 right, Vector3 extents, out Vector3 pos, out Quaternion rot, float procentUp = 1f)
    {
        TSLaneInfo lane = manager.lanes[elem.Lane];
        var arrayPs = lane.Ps;
        int count = arrayPs.Length;

        pos = Vector3.zero;
        rot = Quaternion.identity;

        if (count < 2)
        {
            return true;
        }

        int ind_1 = elem.Point;
        Vector3 direction = lane.GetDirection(ind_1);

        float mag = direction.magnitude;

        Quaternion rot2 = Quaternion.LookRotation(direction);

        int count_check = 1;
        // The probe needs the segment to be longer than 1.5 times the half-length of the object.
        // Example: a segment of 10 and extents.z of 2 give extent_z 3, so count_check = (int)(7 /
        // 1) + 1 = 8 probes, 1 unit apart, from offset 0 to 7.
        float extent_z = extents.z * 1.5f;
        float dist = 1f;

        if (extent_z > 0.00001f && mag > extent_z)
        {
            count_check = (int)((mag - extent_z)/ (dist)) + 1;
        }

        Vector3 position_1 = arrayPs[ind_1].P;
        bool res = true;
        
        if (count_check == 1)
        {
            // A short segment gets a single probe centred halfway along it.
            var dir = direction * 0.5f;
            var pos_2 = position_1 + dir + rot2 * right;
            var pos_3 = pos_2 + extents.y * procentUp * Vector3.up;
            res = Physics.CheckBox(pos_3, extents, rot2
                , ~0, QueryTriggerInteraction.Ignore);

            pos = pos_2;
            rot = rot2;
        }
        else
        {
            var dir_normal = direction.normalized;

            // Stops at the first overlapping probe, leaving pos at that probe. If all probes are
            // clear, pos is the last one, count_check - 1 units along the lane.
            for (int i = 0; i < count_check && res; ++i)
            {
                var pos_2 = position_1 + dir_normal * (dist * i) + rot2 * right;
                var pos_3 = pos_2 + extents.y * procentUp * Vector3.up;
                res = Physics.CheckBox(pos_3, extents, rot2
                    , ~0, QueryTriggerInteraction.Ignore);

                pos = pos_2;
                rot = rot2;
            }
        }
        
        return res;
    }
    /// <summary>
    /// The roof station poses must be cached before GetAreaOnRoofBuilding compares distances
    /// against them.
    /// </summary>
    protected override void OnAwake()
    {
        InitRoofBuildings();
    }
}
