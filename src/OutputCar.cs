/*
 * Car output data that holds the speed.
 */
using UnityEngine;

public struct OutputCar
{
    public float speed;
}
