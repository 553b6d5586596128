/*
 * Passenger handler that hides a boarding character inside the vehicle and shows it again on exit.
 */
using UnityEngine;

public class CarPassengers : IPassengersLand
{
    public void PassengersLand(CharacterInfo pass, VehicleInfo veh, int seatNumber)
    {
        // Parents with world position kept, then snaps to the vehicle origin; PassengersOut
        // reverses only the AI and active-state changes, not this parenting.
        pass.TF.SetParent(veh.TF, true);
        pass.TF.localPosition = TransUtil.V3Zero;
        pass.AI.enabled = false;
        pass.GO.SetActive(false);
    }
    public void PassengersOut(CharacterInfo pass, VehicleInfo veh)
    {
        pass.AI.enabled = true;
        pass.GO.SetActive(true);
    }
    public void LandNextFrame(Transform tr, Animator anim)
    {

    }
}
