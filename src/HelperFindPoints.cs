/*
 * Finds the array entry nearest to a point, optionally only among entries farther than a minimum
 * distance and closer than a target distance. Every overload funnels into the last one, which
 * compares squared distances and takes a square root only once at the end.
 */
using System;

using UnityEngine;

public static class HelperFindPoints
{
  public static Vector3 FindClosestPointFromPoints(this Vector3[] points, Vector3 point, float minDistance = 0F)
  {
    return FindClosestPointFromPoints(points, point, float.PositiveInfinity, minDistance);
  }

  public static Vector3 FindClosestPointFromPoints(this Vector3[] points, Vector3 point, float targetDistance, float minDistance = 0F)
  {
    float distance;
    int index = FindClosestIndexFromPoints(points, point, out distance, targetDistance, minDistance);

    // With no match, the query point itself is returned.
    return index == -1 ? point : points[index];
  }

  public static int FindClosestIndexFromPoints(this Vector3[] points, Vector3 point, float minDistance = 0F)
  {
    float distance;
    return FindClosestIndexFromPoints(points, point, out distance, minDistance);
  }

  public static int FindClosestIndexFromPoints(this Vector3[] points, Vector3 point, out float distance, float minDistance = 0F)
  {
    return FindClosestIndexFromPoints(points, point, out distance, float.PositiveInfinity, minDistance);
  }

  public static int FindClosestIndexFromPoints(this Vector3[] points, Vector3 point, out float distance, float targetDistance, float minDistance)
  {
    // With a finite minDistance the search window lies between minDistance² and targetDistance²;
    // an infinite minDistance removes both limits.
    float sqrDistance = float.IsInfinity(minDistance) ? float.PositiveInfinity : targetDistance * targetDistance;
    float sqrMinDistance = float.IsInfinity(minDistance) ? float.NegativeInfinity : minDistance * minDistance;
    
    int index = -1;
    Vector3 localPoint = point;

    for (int i = 0; i < points.Length; i++)
    {
      var node = points[i];

      float distanceValue = 
        ((node.x - localPoint.x) * (node.x - localPoint.x)) + 
        ((node.y - localPoint.y) * (node.y - localPoint.y)) + 
        ((node.z - localPoint.z) * (node.z - localPoint.z));
        
      // Both bounds are strict, so with the default minDistance of 0 an entry equal to the point
      // is skipped, and on ties the earlier index wins. Example: points (0,0,0) and (3,4,0)
      // searched from the origin give index 1 and distance 5.
      if(distanceValue > sqrMinDistance && distanceValue < sqrDistance)
      {
        sqrDistance = distanceValue;
        index = i;
      }
    }

    // When nothing qualifies, the index is -1 and distance reports targetDistance.
    if (float.IsInfinity(sqrDistance))
    {
      distance = targetDistance;
    }
    else
    {
      distance = index == -1 ? targetDistance : (float)Math.Sqrt(sqrDistance);
    }

    return index;
  }
}
