/*
 * Identifies a point by its lane index and point index.
 */
using UnityEngine;

public struct PointInfo
{
    public int Lane;
    public int Point;
}
