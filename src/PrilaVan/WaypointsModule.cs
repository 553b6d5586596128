/*
 * Contracts for waypoint tasks, each holding a success and a failure condition of type T, checked
 * against IData and reporting through activation, deactivation and failure events; plus
 * per-character waypoint behaviours and speed levels.
 */
using PrilaVan;
using System;
using UnityEngine;

namespace PrilaVan
{
    public interface IWaypointTask<T>
    {
        T Condition { get; set; }
        T FailedCondition { get; set; }
        void Check(IData data);
        event WaypointEvent OnActivation;
        event WaypointEvent OnDeactivation;
        event WaypointEvent OnFailed;
        Transform Target();
        void Deactivate();
    }
    public interface IWaypointBehaviour
    {
        void DoAction(CharacterInfo character, SimpleWaypoint task);
    }

    [Serializable]
    public enum WaypointSpeed
    {
        None,
        Half,
        Full
    }
}
