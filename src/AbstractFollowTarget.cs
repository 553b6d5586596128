/*
 * Copies a target Transform's position and Euler rotation onto this object, axis by axis, either
 * snapping to it or closing a set fraction of the gap on each call. Follow holds the per-axis
 * settings, and InnerFollow computes the new value. AbstractFollowTarget keeps cached pos and rot
 * vectors, which Awake seeds from the current transform. ManualFollow runs the target's values
 * through InnerFollow and writes the transform only when the change passes the threshold.
 * Subclasses choose which Unity loop calls ManualFollow.
 */
using UnityEngine;

[System.Serializable]
public class Follow
{
    public bool FullLock = false;

    public bool X = false;
    public bool Y = false;
    public bool Z = false;

    public bool HardFollow = true;

    private const float DefaultLerp = 1.0f;
    private const float DefaultError = 0.001f;

    public float LerpX = DefaultLerp;
    public float LerpY = DefaultLerp;
    public float LerpZ = DefaultLerp;

    public float Error = DefaultError;

    public bool InnerFollow(ref Vector3 newV3, ref Vector3 oldV3, ref Vector3 res)
    {
        Vector3 diff;
        diff.x = newV3.x - oldV3.x;
        diff.y = newV3.y - oldV3.y;
        diff.z = newV3.z - oldV3.z;

        // This is the squared distance, so Error is compared against a squared value: the default
        // 0.001 ignores moves shorter than about 0.0316 units.
        float sum = diff.x * diff.x + diff.y * diff.y + diff.z * diff.z;

        // Returning false tells the caller to skip writing the transform.
        if (sum < Error)
            return false;

        if (HardFollow)
        {
            if (X) res.x = newV3.x;
            if (Y) res.y = newV3.y;
            if (Z) res.z = newV3.z;
        }
        else
        {
            // Each call covers a fraction of the gap: old 0, new 10 and LerpX 0.5 give 5, then
            // 7.5, and so on. How fast it converges depends on how often ManualFollow runs.
            if (X) res.x = oldV3.x + diff.x * LerpX;
            if (Y) res.y = oldV3.y + diff.y * LerpY;
            if (Z) res.z = oldV3.z + diff.z * LerpZ;
        }

        return true;
    }
}

public abstract class AbstractFollowTarget : MonoBehaviour
{
    [SerializeField]
    protected Follow Pos;
    [SerializeField]
    protected Follow Rot;

    public Transform Target;

    private Transform thisTrans;
    private Vector3 pos;
    private Vector3 rot;
    private Vector3 diff;

    void Awake()
    {
        thisTrans = transform;
        pos = thisTrans.position;
        rot = thisTrans.eulerAngles;

        if (Pos == null)
            Pos = new Follow();

        if (Rot == null)
            Rot = new Follow();
    }

    protected void FollowRotation(Vector3 newRot)
    {
        // The cached rot is passed as both old value and result, so the cache updates in place.
        // Axes that are not flagged keep their cached values.
        if (Rot.InnerFollow(ref newRot, ref rot, ref rot))
        {
            thisTrans.rotation = Quaternion.Euler(rot);
        }
    }
    protected void FollowPosition(Vector3 newPos)
    {
        if (Pos.InnerFollow(ref newPos, ref pos, ref pos))
        {
            thisTrans.position = pos;
        }
    }

    public void ManualFollow()
    {
         if (Target == null)
            return;

        // FullLock skips the whole position group whatever the axis flags are.
        if (!Pos.FullLock)
        {
            if (Pos.X || Pos.Y || Pos.Z)
                FollowPosition(Target.position);
        }

        if (!Rot.FullLock)
        {
            if (Rot.X || Rot.Y || Rot.Z)
                FollowRotation(Target.rotation.eulerAngles);
        }
    }

    /// <summary>
    /// Changes only the position axes; rotation flags stay as they are.
    /// </summary>
    public void SetCopyPos(bool x = true, bool y = true, bool z = true)
    {
        Pos.X = x;
        Pos.Y = y;
        Pos.Z = z;
    }
}
