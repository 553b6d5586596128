/*
 * Event contracts for cutscenes, adding skip and pre-end notifications to plain start and end
 * events, plus an object with a start position and Revive.
 */
using System;
using PrilaVan;
using UnityEngine;

namespace PrilaVan
{
    public delegate void WaypointEvent();
    public interface IEmptyActionEvents
    {
        event Action StartEvent;
        event Action EndEvent;
    }
    public interface ICutsceneEvents : IEmptyActionEvents
    {
        event Action SkipEvent;
        event Action PreEndEvent;
    }

    public interface IDestructible
    {
        Vector3 StartPosition { get; }
        void Revive();
    }
}
