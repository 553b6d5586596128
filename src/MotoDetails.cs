/*
 * Adds motorcycle anchor points for the grips, the two seats and the rear hand and leg IK to the
 * ground-vehicle details. When the vehicle starts burning, it kicks all passengers off and
 * triggers a big crash.
 */
using UnityEngine;
public sealed class MotoDetails : GroundVehDetails 
{ 
    [Header("Элементы для Мотоциклов")]
    public Transform SteerL;
    public Transform SteerR;
    public Transform SeatF;
    public Transform SeatR;
    public Transform IKPointRearL;
    public Transform IKPointRearR;
    public Transform IKPointLeg;
    public CategoryMoto MotoSubType = CategoryMoto.CHOPPER;

    protected override void Awake()
    {
        base.Awake();
        // The base seating behaviour is replaced with MotoPassengers, which reads the seat and
        // grip anchors declared above.
        interfacePass = new MotoPassengers();

        var lifecontrol = thisVehInfo.LifeControl as VehicleLifeControl;
        if (lifecontrol != null)
        {
            lifecontrol.Burning += KickAllPass;
        }
    }

    private void KickAllPass()
    {
        // Both the kick and the crash are skipped while the player rides as a passenger.
        if (!thisVehInfo.Details.PlayerIsPassenger())
        {
            KickAllPassengers(false, false);
            var veh = GetComponent<GroundVehicle>();
            veh.LinkToController.BigCrash();
        }
    }
}
