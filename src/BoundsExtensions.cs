/*
 * Bounds helpers that return new values: axis vectors built from the extents, a rotation of the
 * extents around a fixed center, and a shift.
 */
using UnityEngine;

public static class BoundsExtensions
{
  /// <summary>
  /// Gives (extents.x, 0, 0); when normalized, a nonzero width yields a unit X vector and a zero
  /// width yields a zero vector.
  /// </summary>
  public static Vector3 Right(this Bounds bounds, bool normalized = true)
  {
    // для рассчета через quaternion, отталкиваемся от оси X
    var worldR = new Vector3(bounds.extents.x, 0F, 0F);

    if (normalized)
    {
      return worldR.normalized;
    }

    return worldR;
  }

  public static Vector3 Forward(this Bounds bounds, bool normalized = true)
  {
    // для рассчета через quaternion, отталкиваемся от оси Z
    var worldR = new Vector3(0F, 0F, bounds.extents.z);

    if (normalized)
    {
      return worldR.normalized;
    }

    return worldR;
  }

  // поворачивает Bounds  на указанный угол и не деформирует центр
  public static Bounds Rotate(this Bounds bounds, Vector3 rot)
  {
    return bounds.Rotate(Quaternion.Euler(rot));
  }

  // поворачивает Bounds  на указанный quaternion и не деформирует центр
  public static Bounds Rotate(this Bounds bounds, Quaternion rot)
  {
    // получим данные о width, depth and height в Y
    var edt = rot * bounds.extents;

    // Min and max are the center minus and plus the rotated extents, so the center does not move.
    Vector3 center = bounds.center;
    Vector3 min = center - edt;
    Vector3 max = center + edt;

    // If the rotation leaves max below min in Y, the two corners swap. Example: extents (1,2,3)
    // turned 180° about X become (1,-2,-3), so min and max are exchanged.
    if (Vector3.Dot(max - min, Vector3.up) < 0)
    {
      var tmp = min;
      min = max;
      max = tmp;
    }

    bounds.SetMinMax(Vector3.Min(min, max), Vector3.Max(min, max));

    return bounds;
  }

  /// <summary>
  /// Bounds is a struct, so the caller's value is unchanged and the shifted copy is returned.
  /// </summary>
  public static Bounds Move(this Bounds bounds, Vector3 dir)
  {
    bounds.center += dir;
    return bounds;
  }
}
