/*
 * Walker path position: its lane, current point index and an inverse-direction flag.
 */
using UnityEngine;
public struct WalkerDirectionInfo
{
    public LaneController lane;
    public int curPoint;
    public bool inverseDirection;
}
