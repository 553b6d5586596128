/*
 * Ground vehicle details that install the car passenger handler after the base Awake has run.
 */
using UnityEngine;

public sealed class CarDetails : GroundVehDetails
{
    protected override void Awake()
    {
        base.Awake();
        interfacePass = new CarPassengers();
    }    
}
