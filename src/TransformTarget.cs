/*
 * Wraps a Transform target and reads its pose, falling back to zero position and identity rotation
 * whenever no target is set.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TransformTarget : AbstractTarget<Transform>
{
  private static readonly Vector3 POS_ZERO = Vector3.zero;
  private static readonly Quaternion ROT_ZERO = Quaternion.identity;

  protected Transform _target;

  public override Transform Target
  {
    get
    {
      return _target;
    }
    set
    {
      _target = value;
    }
  }

  public override bool CheckTarget(Transform target)
  {
    return target == _target;
  }

  public Vector3 GetPosition()
  {
    return _target == null ? POS_ZERO : _target.position;
  }

  public Quaternion GetRotation()
  {
    return _target == null ? ROT_ZERO : _target.rotation;
  }

  /// <summary>
  /// Returns true when the target is missing and leaves pos unchanged; otherwise copies the
  /// position and returns false.
  /// </summary>
  public bool GetPosition(ref Vector3 pos)
  {
    bool invalid;

    if (!(invalid = _target == null))
    {
      pos = _target.position;
    }

    return invalid;
  }

  /// <summary>
  /// Same contract as the position overload, but copies the target's rotation into rot.
  /// </summary>
  public bool GetPosition(ref Quaternion rot)
  {
    bool invalid;

    if (!(invalid = _target == null))
    {
      rot = _target.rotation;
    }

    return invalid;
  }

  /// <summary>
  /// Always writes both outputs, using zero and identity when the target is missing, and returns
  /// true in that case.
  /// </summary>
  public bool GetPosAndRot(out Vector3 pos, out Quaternion rot)
  {
    bool invalid = _target == null;

    pos = invalid ? POS_ZERO : _target.position;
    rot = invalid ? ROT_ZERO : _target.rotation;

    return invalid;
  }
}
