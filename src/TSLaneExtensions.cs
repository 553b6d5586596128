/*
 * Gives a lane's direction at a point as the raw, unnormalized vector between neighbouring points.
 */
using System.Xml.Serialization;
using UnityEngine;

#region TrafficSystem
public static class TSLaneExtensions
{
  public static Vector3 GetDirection(this TSLaneInfo lane, int index, bool directly = true)
  {
    TSPoints[] trafficData = lane.Ps;
    int countTrafficPoints = trafficData.Length;

    // Fewer than two points, or an index out of range, yields Vector3.forward.
    if (countTrafficPoints < 2 || index < 0 || index >= countTrafficPoints)
    {
      return Vector3.forward;
    }

    var currentPos = trafficData[index].P;

    Vector3 currentPos2 = currentPos;

    // The last point reuses the segment from its predecessor. Example: points (0,0,0), (0,0,2) and
    // (1,0,2) give (0,0,2) at index 0 and (1,0,0) at index 2.
    if (index >= countTrafficPoints - 1)
    {
      currentPos2 = currentPos;
      currentPos = trafficData[index - 1].P;
    }
    else
    {
      currentPos2 = trafficData[index + 1].P;
    }

    return currentPos2 - currentPos;
  }
}
#endregion
