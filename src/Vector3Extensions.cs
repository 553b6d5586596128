/*
 * Rotates a direction by a quaternion, or by Euler angles in degrees converted with
 * Quaternion.Euler.
 */
using UnityEngine;

public static class Vector3Extensions
{
  public static Vector3 RotateDirection(this Vector3 dir, Quaternion rot)
  {
    return rot * dir;
  }

  public static Vector3 RotateDirection(this Vector3 dir, Vector3 eulerRot)
  {
    return Quaternion.Euler(eulerRot) * dir;
  }
}
