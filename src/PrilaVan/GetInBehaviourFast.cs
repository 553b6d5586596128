/*
 * Waypoint action that force-seats the character in the task's target vehicle with any passenger
 * type. It first forces the character out of any other vehicle it occupies; no exit happens when
 * it already sits in the target.
 */
namespace PrilaVan
{
    public class GetInBehaviourFast : IWaypointBehaviour
    {
        public void DoAction(CharacterInfo m_Character, SimpleWaypoint task)
        {
            if (m_Character.VehicleControl.CharInVehicle && m_Character.VehicleControl.GetCurrentVehicle().transform != task.Target())
            {
                m_Character.VehicleControl.GetCurrentVehicle().Details.ExitPass(m_Character.gameObject, MotoVisualRemove.Force, false);
            }
            m_Character.VehicleControl.ForceSeatInVehicle(task.Target().GetComponent<VehicleInfo>(), TypeOfPassengers.NoMatter);
        }
    }
}
