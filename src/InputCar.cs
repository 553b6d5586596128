/*
 * Car input values for steering, throttle and brake, plus an up-down flag.
 */
using UnityEngine;


public struct InputCar
{
    public float steer;

    public float throttle;

    public float brake;

    public bool isUpDown;
}
