/*
 * Cached constant vectors and rotations, read instead of building Vector3.zero and friends on
 * every use. They are readonly: nobody may change them.
 */
using UnityEngine;

public static class TransUtil
{
    public static readonly Vector3 V3Zero = new Vector3(0f, 0f, 0f);
    public static readonly Vector3 V3One = new Vector3(1f, 1f, 1f);
    public static readonly Vector3 V3Up = new Vector3(0f, 1f, 0f);
    public static readonly Vector3 V3Down = new Vector3(0f, -1f, 0f);
    public static readonly Vector3 V3Forward = new Vector3(0f, 0f, 1f);
    public static readonly Vector3 V3Right = new Vector3(1f, 0f, 0f);

    public static readonly Vector2 V2Zero = new Vector2(0f, 0f);

    /// <summary>
    /// Нулевой поворот (Quaternion.identity)
    /// </summary>
    public static readonly Quaternion RotZero = new Quaternion(0f, 0f, 0f, 1f);
}
