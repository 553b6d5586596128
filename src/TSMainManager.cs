/*
 * Keeps one scene-wide set of traffic lanes, each a list of points, and answers nearest-point and
 * nearest-lane queries by scanning every point of every lane. All comparisons use squared
 * distances, so no square root is taken until a result is found. GetClosestLaneIndex passes one
 * running best distance by reference into GetClosestIndexPointFromLane for each lane, so a later
 * lane only wins if it has a strictly closer point. The average center of each lane is computed
 * once on awake, so the lanes array must be filled before then, and later edits to it are not
 * reflected in AverageCenterLanes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using System.Xml.Serialization;
using Random = UnityEngine.Random;

public class TSMainManager : MonoSingleton<TSMainManager> {
    protected override void OnAwake() {
        InitAverageCenters();
        
    }

    #region Публичные методы
    /// <summary>
    /// The default minDist of -1 still takes the unbounded path of the list-filling overload,
    /// because that path only checks for a value at or below zero.
    /// </summary>
    public List<PointInfo> GetClosestPointsInfoToPoint(Vector3 point, float minDist = -1, float maxDist = Mathf.Infinity) {
        var inds = new List<PointInfo>(lanes.Length * 100);
        GetClosestPointsInfoToPoint(point, inds, minDist, maxDist);
        return inds;
    }
    public void GetClosestPointsInfoToPoint(Vector3 point, List<PointInfo> inds, float minDist = 0, float maxDist = Mathf.Infinity) {
        // With no bounds, every point of every lane is added in lane-then-point order and no
        // distances are computed, so point is ignored.
        if (minDist <= 0 && maxDist == Mathf.Infinity) {
            for (int i = 0; i < lanes.Length; i++) {
                TSPoints[] pointss = lanes[i].Ps;
                for (int j = 0; j < pointss.Length; j++) {
                    inds.Add(new PointInfo() {
                        Lane = i,
                        Point = j
                    });
                }
            }
            return;
        }

        var p = point;
        // Both bounds are squared and inclusive: minDist 2 and maxDist 5 accept squared distances
        // from 4 to 25, so a point 3 away (squared 9) is kept.
        var minDistSq = minDist > 0 ? minDist * minDist : 0;
        var maxDistSq = maxDist * maxDist;
        for (int i = 0; i < lanes.Length; i++) {
            TSPoints[] pointss = lanes[i].Ps;
            for (int j = 0; j < pointss.Length; j++) {
                Vector3 pp = pointss[j].P;
                float sqrMagnitude = (p.x - pp.x) * (p.x - pp.x) + (p.y - pp.y) * (p.y - pp.y) + (p.z - pp.z) * (p.z - pp.z);
                if (sqrMagnitude >= minDistSq && sqrMagnitude <= maxDistSq) {
                    inds.Add(new PointInfo() {
                        Lane = i,
                        Point = j
                    });
                }
            }
        }
    }
    /// <summary>
    /// Returns -1 and sets closestIndexPoint to -1 when there are no lanes or every lane is empty
    /// or excluded. On equal distances the earlier lane is kept, because a later lane must be
    /// strictly closer.
    /// </summary>
    public int GetClosestLaneIndex(Vector3 p, out int closestIndexPoint, List<int> exceptLanes = null) {
        float minDist = Mathf.Infinity;
        int closestIndex = -1;
        closestIndexPoint = -1;
        if (exceptLanes == null) {
            for (int i = 0; i < lanes.Length; i++) {
                // minDist starts at infinity, and its square is still infinity, so the first lane
                // with any point wins. After that, a lane returns -1 unless it beats the shared
                // minimum.
                int index = GetClosestIndexPointFromLane(i, p, ref minDist);
                if (index != -1) {
                    closestIndex = i;
                    closestIndexPoint = index;
                }
            }
        } else {
            for (int i = 0; i < lanes.Length; i++) {
                if (exceptLanes.Contains(i)) {
                    continue;
                }
                int index = GetClosestIndexPointFromLane(i, p, ref minDist);
                if (index != -1) {
                    closestIndex = i;
                    closestIndexPoint = index;
                }
            }
        }
        return closestIndex;
    }
    public int GetClosestLaneIndex(Vector3 p, List<int> exceptLanes = null) {
        int closestIndexPoint;
        return GetClosestLaneIndex(p, out closestIndexPoint, exceptLanes);
    }
    /// <summary>
    /// targetDistance is an unsquared upper bound on input and becomes the found distance on
    /// output. It is left unchanged when -1 is returned. minDistance is an exclusive lower bound,
    /// so with the default 0 a point lying exactly at p is never picked. exceptInds must not be
    /// null.
    /// </summary>
    public int GetClosestIndexPointFromLane(int indexLane, Vector3 p, ref float targetDistance, List<int> exceptInds, float minDistance = 0) {
        TSPoints[] lanesTPoints = lanes[indexLane].Ps;
        float minDist = targetDistance * targetDistance;
        float minimumDistancSq = minDistance * minDistance;
        int index = -1;
        Vector3 pTest = p;
        Vector3 lanePoint;
        for (int j = 0; j < lanesTPoints.Length; j++) {
            if (exceptInds.Contains(j)) continue;
            lanePoint = lanesTPoints[j].P;
            float dist = (lanePoint.x - pTest.x) * (lanePoint.x - pTest.x) + (lanePoint.y - pTest.y) * (lanePoint.y - pTest.y) + (lanePoint.z - pTest.z) * (lanePoint.z - pTest.z);
            if (dist > minimumDistancSq && dist < minDist) {
                minDist = dist;
                index = j;
            }
        }
        if (index != -1) {
            // For example, an input of 10 becomes a squared limit of 100, and a point at squared
            // distance 36 sets targetDistance to 6.
            targetDistance = (float) Math.Sqrt(minDist);
        }
        return index;
    }
    /// <summary>
    /// Same search as the overload above, but with no excluded indices.
    /// </summary>
    public int GetClosestIndexPointFromLane(int indexLane, Vector3 p, ref float targetDistance, float minDistance = 0) {
        TSPoints[] lanesTPoints = lanes[indexLane].Ps;
        float minDist = targetDistance * targetDistance;
        float minimumDistancSq = minDistance * minDistance;
        int index = -1;
        Vector3 pTest = p;
        Vector3 lanePoint;
        for (int j = 0; j < lanesTPoints.Length; j++) {
            lanePoint = lanesTPoints[j].P;
            float dist = (lanePoint.x - pTest.x) * (lanePoint.x - pTest.x) + (lanePoint.y - pTest.y) * (lanePoint.y - pTest.y) + (lanePoint.z - pTest.z) * (lanePoint.z - pTest.z);
            if (dist > minimumDistancSq && dist < minDist) {
                minDist = dist;
                index = j;
            }
        }
        if (index != -1) {
            targetDistance = (float) Math.Sqrt(minDist);
        }
        return index;
    }
    #endregion
    #region Подготовка и начало работы Entity
    private void InitAverageCenters() {
        m_AverageCenterLanes = new Vector3[lanes.Length];

        for (int i = 0; i < lanes.Length; i++) {
            TSPoints[] tsPointses = lanes[i].Ps;
            Vector3 averageCenter;
            // An empty lane gets a fixed far-off vector instead of a division by zero.
            if (tsPointses.Length <= 0) {
                averageCenter = new Vector3(-1000000, 1000000, 1000000);
            } else {
                averageCenter = new Vector3(0, 0, 0);
                for (int j = 0; j < tsPointses.Length; j++) {
                    averageCenter += tsPointses[j].P;
                }

                // The points (0,0,0) and (2,0,4) give a center of (1,0,2).
                averageCenter /= tsPointses.Length; //Итоговый средний центр
            }
            m_AverageCenterLanes[i] = averageCenter;
        }
    }
    #endregion
    #region Общие свойства объекта
    /// <summary>
    /// A lane's position in this array is the Lane value stored in PointInfo results.
    /// </summary>
    [SerializeField] [XmlArray("Lanes")] [XmlArrayItem("Lane")] public TSLaneInfo[] lanes; //Все полосы трафика объекта
    private Vector3[] m_AverageCenterLanes; //Средние центры полос трафика
    [SerializeField] private float m_CommonWidthLane = 3.75f; //Ширина полосы
    #region Публичные свойства
    public float CommonWidthLane { get { return m_CommonWidthLane; } }
    /// <summary>
    /// Returns the array itself, so writing into it changes the shared centers.
    /// </summary>
    public Vector3[] AverageCenterLanes { get { return m_AverageCenterLanes; } }
    public int CountLanes { get { return lanes.Length; } }
    public TSLaneInfo GetLane(int index) {
        return lanes[index];
    }
    #endregion
    /// <summary>
    /// Pairs a vehicle type with a display name and is serializable so it can be set in the
    /// inspector.
    /// </summary>
    [Serializable]
    public class VehicleTypePresets {
        public TSLaneInfo.VehicleType vehicleType;
        public string name;
    }
    #endregion
}
