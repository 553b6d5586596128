/*
 * Force receiver whose CanSetForce flag gates calls that apply plain, relative, positional or
 * explosion forces, each with a ForceMode.
 */
using UnityEngine;

public interface IPhysicsForceReceiver 
{
    bool CanSetForce { get; }

    void SetForce(Vector3 force, ForceMode mode);

    void SetRelativeForce(Vector3 force, ForceMode mode);

    void SetForceAtPosition(Vector3 force, Vector3 position, ForceMode mode);

    /// <summary>
    /// The parameters follow the order of Unity's Rigidbody.AddExplosionForce.
    /// </summary>
    void SetExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius,float upwardsModifier,ForceMode mode);
}
