/*
 * Serializable start point with a position, vehicle ID and category, a color and a find flag.
 */
using System;
using UnityEngine;

[Serializable]
public struct StartPositionData
{
    public Vector3 Position;
    public int VehicleID;
    public CategoryVehicle VehicleCategory;
    public Color color;
    public bool forFind;
}
