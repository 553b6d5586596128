/*
 * Serializable waypoint: max speed, position, a checkpoint center and radius, braking before
 * turns, and a find flag.
 */
using UnityEngine;
using System;

[Serializable]
public struct WayPointsData
{
    public float MaxSpeed;
    public Vector3 Position;

    public Vector3 CenterCheckPoint;
    public float RadiusCheckPoint;
    public float BrakeBeforeTurn;
    public bool forFind;
}
