/*
 * Seats a passenger into a vehicle seat, takes passengers out, and lands a Transform with its
 * Animator on the next frame.
 */
using UnityEngine;

public interface IPassengersLand
{
    void PassengersLand(CharacterInfo pass, VehicleInfo veh, int seatNumber);
    void PassengersOut(CharacterInfo pass, VehicleInfo veh);

    void LandNextFrame(Transform tr, Animator anim);
}
