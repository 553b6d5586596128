/*
 * Maps a member index to a world position around a target, and lists group behaviour states.
 */
using UnityEngine;

namespace MasterAI
{
    public interface IFormation
    {
        Vector3 Position(Transform target, int number);
    }
    public enum GroupBehavior
    {
        NoChange,
        Careless,
        Safe,
        Aware,
        Combat,
        Stealth
    }
}
