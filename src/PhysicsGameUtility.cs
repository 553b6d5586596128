/*
 * Reports whether force may be applied to a rigidbody; it returns true exactly when the rigidbody
 * is not null.
 */
using UnityEngine;

public class PhysicsGameUtility
{
    #region Class methods

    /// <summary>
    /// Проверка, можно ли прилагать физическую силу к RigidBody.
    /// </summary>
    public static bool CheckAddForce(Rigidbody rig)
    {
        if (rig == null)
        {
            return false;
        }
        return true;
    }

    #endregion
}
