/*
 * IsFullActiveGO tells whether a component's GameObject is active in the hierarchy, that is, active
 * itself and under active parents (activeSelf alone is not enough for a UI element to show).
 */
using UnityEngine;

public static class MonoBehaviourExtensions
{
    /// <summary>
    /// GameObject активен полностью (сам и все родители)
    /// </summary>
    public static bool IsFullActiveGO(this MonoBehaviour mono)
    {
        return mono != null && mono.gameObject.activeInHierarchy;
    }
}
