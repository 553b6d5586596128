/*
 * Seats characters on a motorcycle and lets them off. Landing flags the controller as carrying a
 * passenger and disables the character's own control. It then parents the character to a seat,
 * sets hand IK on the matching grips and poses it so the hips sit at the seat. Getting out
 * reverses the control switches and turns all IK off.
 */
using UnityEngine;

public class MotoPassengers : IPassengersLand
{
    public void PassengersLand(CharacterInfo pass, VehicleInfo veh, int seatNumber)
    {
        GroundVehicle vehicle = veh.GO.GetComponent<GroundVehicle>();
        MotoDetails details = vehicle.Details as MotoDetails;

        vehicle.LinkToController.SetPassIn(true);

        if (pass.IsPlayer)
        {
            pass.GetComponent<Player>().enabled = false;
        }
        else
        {
            pass.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
            pass.AI.enabled = false;
        }


        // Seat 0 is the driver, who holds the handlebars; any other number uses the rear seat and
        // the rear hand points.
        if (seatNumber == 0)
        {
            pass.TF.SetParent(details.SeatF);
            pass.IK.Local.rightHand.SetPosAndRot(details.SteerR, true);
            pass.IK.Local.leftHand.SetPosAndRot(details.SteerL, true);
        }
        else
        {
            pass.TF.SetParent(details.SeatR);
            pass.IK.Local.rightHand.SetPosAndRot(details.IKPointRearR, true);
            pass.IK.Local.leftHand.SetPosAndRot(details.IKPointRearL, true);

        }


        // Forcing AlwaysAnimate makes Update(0) evaluate the pose even offscreen. The negated
        // local position of the hips bone then places the hips on the seat origin, and the old
        // culling mode is restored afterwards.
        var cullbackup = pass.Anim.cullingMode;
        pass.Anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        pass.Anim.Update(0);
        //После обновления Анимации, нужно применить трансформацию
        pass.TF.localRotation = TransUtil.RotZero;
        pass.TF.localPosition = pass.Anim.GetBoneTransform(HumanBodyBones.Hips).localPosition * -1;
        pass.Anim.cullingMode = cullbackup;


        // A fallen motorcycle is stood up again once someone is seated.
        if (vehicle.LinkToController.GetFall())
        {
            vehicle.LinkToController.SetFall(false);
        }
    }

    public void PassengersOut(CharacterInfo pass, VehicleInfo veh)
    {
        veh.GO.GetComponent<GroundVehicle>().LinkToController.SetPassIn(false);
        pass.IK.Local.ActiveAll(false);
        if (pass.IsPlayer)
        {
            pass.GetComponent<Player>().enabled = true;
        }
        else
        {
            pass.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
            pass.AI.enabled = true;
        }
        pass.GO.SetActive(true);
    }

    /// <summary>
    /// Reapplies the same hips offset, using whatever pose the animator currently holds.
    /// </summary>
    public void LandNextFrame(Transform tr, Animator anim)
    {
        tr.localPosition = anim.GetBoneTransform(HumanBodyBones.Hips).localPosition * -1;
    }
}
