/*
 * Contract for steering an AI group: desired speed, fight target and behaviour query.
 */
using UnityEngine;

namespace MasterAI
{
    public interface IMyMasterAI
    {
        void SetDesireSpeed(TypeLinearMove type, bool priority);
        void SetFightTarget(Transform target);
        GroupBehavior GetBehavior();
    }
}
