/*
 * Vehicle detail kinds: door, wheel and headlight.
 */
using UnityEngine;

public enum TypeVehicleDetails
{
    Door,Wheel,Headlight
}
