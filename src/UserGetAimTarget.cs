/*
 * Finds what the player is aiming at by casting from Target along its forward axis, walking the
 * hits nearest first, and reporting the result as a TargetInfo to ControllerTargetInfo. A trigger
 * collider on a targetable object is taken as the target, while a solid collider ends the search.
 */
using System;
using UnityEngine;

public class UserGetAimTarget : GetTarget
{
    [SerializeField]
    private ControllerTargetInfo m_TargetInfo;

    #region MonoBehaviour
    private void Start()
    {
        // Runs after the base Awake has installed the dummy, and replaces it with the controller.
        TargetDependency = m_TargetInfo;
    }
    #endregion

    protected override void SetTarget()
    {
        TargetInfo info = new TargetInfo();

        Transform t = Target;
        if (t == null)
        {
            targetDependency.SetTarget(info); // Delete
            return;
        }

        Vector3 position = t.position;
        m_AimCastOptions.Position1 = position;
        m_AimCastOptions.Direction = t.forward;
        m_AimCast.Cast(m_AimCastOptions);
        RaycastHit[] hits = m_AimCast.Hits;
        int count = m_AimCast.Count;

        if (count > 0)
        {
            // Only the first count entries are valid, so just that range is sorted by distance.
            Array.Sort(hits, 0, count, HitsUtility.CompareByDistance);
            for (int i = 0; i < count; i++)
            {
                var collider = hits[i].collider;
                var rigidBody = collider.attachedRigidbody;
                // Each hit resolves to its rigidbody's object when it has one, so several
                // colliders on one body map to the same target.
                var go = rigidBody == null ? collider.gameObject : rigidBody.gameObject;
                if (go == null)
                    continue;
                bool isTrigger = collider.isTrigger;
                if (info.Set(go))
                {
                    // A NonTargetable object clears the target at once; if it is a trigger, the
                    // search goes on and may report again, otherwise the method returns.
                    bool check = info.Targetable.TargetOptions != TargetableOptions.NonTargetable;
                    if (!check)
                    {
                        info.Clear();

                        targetDependency.SetTarget(info);
                        if (isTrigger)
                            continue;
                        return;
                    }
                    // A targetable object hit on a solid collider is dropped and the search
                    // continues.
                    if (!isTrigger)
                    {
                        info.Clear();
                        continue;
                    }
                    break;
                }
                // An object that info.Set rejects is seen through if it is a trigger and stops the
                // search if it is solid.
                if (isTrigger)
                    continue;
                break;
            }
        }
        // Reports the found target or an empty info, and an empty info makes the controller clear
        // its modules.
        targetDependency.SetTarget(info);
    }
}
