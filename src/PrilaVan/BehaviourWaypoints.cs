/*
 * Per-waypoint actions that a bot mission runs on each check tick. Each IWaypointBehaviour takes
 * the character and the current SimpleWaypoint. It steers the on-foot AI, or the vehicle's
 * TSTrafficAI when the character is driving, and reports progress back through task.Check so the
 * waypoint decides when it is done. MoveAround is both a waypoint type and the target of its own
 * behaviour. WrapperWaipointToBehaviour holds one instance per waypoint type and shares it across
 * every waypoint and bot of that type.
 */
using UnityEngine;

namespace PrilaVan
{
    public class ChaseTargetBehaviour : IWaypointBehaviour
    {
        public void DoAction(CharacterInfo m_Character, SimpleWaypoint task)
        {
            if (!m_Character.VehicleControl.CharInVehicle)
            {
                var IsGameplayMission = m_Character.GetComponent<MissionAI>();
                if (IsGameplayMission != null)
                {
                    IsGameplayMission.SetBehaviour(MissionAI.TemporaryKostilBehaviour.Follow);
                    IsGameplayMission.SetTarget(task.Target());
                }

                m_Character.AI.SetTarget(task.Target());

                // The character's transform goes to Check as chase data; completion is decided by
                // the waypoint.
                task.Check(new ChaseTargetData(m_Character.TF));
            }
            else
            {
                var m_Car = m_Character.VehicleControl.GetCurrentVehicle();
                TSTrafficAI AI = m_Car.GetComponent<TSTrafficAI>();

                task.Check(new ChaseTargetData(m_Character.TF));

                // The AI is reconfigured only on the switch into Chaser, so targets are not reset
                // on every tick of a running chase.
                if (AI.behaviorSelector != TSTrafficAI.AIMode.Chaser)
                {
                    AI.SetChaseTarget(task.Target());
                    AI.SetTarget(task.Target());
                    AI.behaviorSelector = TSTrafficAI.AIMode.Chaser;
                }
            }
        }
    }

    public class TriggerBehaviour : IWaypointBehaviour
    {
        public void DoAction(CharacterInfo m_Character, SimpleWaypoint task)
        {
            // A trigger gets no movement and no data; Check(null) lets the waypoint evaluate its
            // own conditions.
            task.Check(null);
        }
    }

    public class DestinationBehaviour : IWaypointBehaviour
    {
        /// <summary>
        /// Cached traffic AI of the vehicle being driven; it is dropped when the task changes or
        /// the character is on foot.
        /// </summary>
        private TSTrafficAI aicar;
        private SimpleWaypoint LastTask;

        /// <summary>
        /// One data object is reused for every Check to avoid allocating per tick, so any waypoint
        /// holding the reference sees it change on the next call.
        /// </summary>
        private DestinationData data = new DestinationData(Vector3.zero);

        public void DoAction(CharacterInfo m_Character, SimpleWaypoint task)
        {
            if (LastTask != task)
            {
                aicar = null;
            }

            if (!m_Character.VehicleControl.CharInVehicle)
            {
                m_Character.AI.SetTarget(task.Target());

                data.m_Position = m_Character.TF.position;
                task.Check(data);

                if (aicar != null)
                {
                    aicar = null;
                }
            }
            else
            {
                var m_Car = m_Character.VehicleControl.GetCurrentVehicle();

                if (aicar == null)
                {
                    aicar = m_Car.GetComponent<TSTrafficAI>();
                    aicar.enabled = true;
                }

                data.m_Position = m_Character.TF.position;
                task.Check(data);
                // Unlike ChaseTargetBehaviour, targets and Chaser mode are set again on every
                // call, so the car keeps following the waypoint even if it moves.
                aicar.NextTarget = task.Target().position;
                aicar.SetChaseTarget(task.Target());
                aicar.SetTarget(task.Target());

                aicar.behaviorSelector = TSTrafficAI.AIMode.Chaser;
            }
        }
    }

    public class GetInBehaviour : IWaypointBehaviour
    {
        public void DoAction(CharacterInfo m_Character, SimpleWaypoint task)
        {
            if (m_Character.VehicleControl.CharInVehicle)
            {
                // If the character already sits in the target vehicle, nothing happens; if it sits
                // in another vehicle, it is forced out first so it can switch.
                if (m_Character.VehicleControl.GetCurrentVehicle().transform == task.Target())
                {
                    return;
                }
                m_Character.VehicleControl.GetCurrentVehicle().Details.ExitPass(m_Character.gameObject, MotoVisualRemove.Force, false);
            }
            // No Check here: IBotMission forwards the vehicle's InVehicle event to the waypoint as
            // GetInData.
            m_Character.VehicleControl.SeatInVehicle(task.Target().GetComponent<VehicleInfo>(), TypeOfPassengers.NoMatter);
            
        }
    }

    public class GetOutBehaviour : IWaypointBehaviour
    {
        public void DoAction(CharacterInfo m_Character, SimpleWaypoint task)
        {
            if (m_Character.VehicleControl.CharInVehicle)
            {
                var m_Car = m_Character.VehicleControl.GetCurrentVehicle();
                var CarData = m_Car.GetComponent<ILinkToController<CarInputOutputData>>();
                if (CarData != null)
                {
                    // The character leaves only below speed 10 in the controller's units; a faster
                    // car is retried next tick, and a car without a CarInputOutputData link never
                    // releases it here.
                    if (CarData.GetOutput().speed < 10f)
                    {
                        m_Car.Details.ExitPass(m_Character.gameObject, MotoVisualRemove.Force, false);
                    }
                }
                
            }


        }
    }

    public class KillBehaviour : IWaypointBehaviour
    {
        public void DoAction(CharacterInfo m_Character, SimpleWaypoint task)
        {
            // Check runs first, so the choice below uses this tick's activation state: shoot while
            // the task is open, stop once it has activated; in a vehicle, no shooting starts.
            task.Check(new ChaseTargetData(null));

            if (!task.IsActivated())
            {
                if (!m_Character.VehicleControl.CharInVehicle)
                {
                    m_Character.GetComponent<MissionAI>().Shoot(task.Target());
                }
            }
            else
            {
                m_Character.GetComponent<MissionAI>().StopShhot();
            }
        }
    }

    /// <summary>
    /// A waypoint that targets its own transform; Check calls Failed if its fail condition holds,
    /// else Acivate once Condition holds.
    /// </summary>
    public class MoveAround : SimpleWaypoint
    {
        private Transform m_Me;

        private void Awake()
        {
            m_Me = transform;

            InitConditions();
        }

        public override void Check(IData data = null)
        {
            if (FailedCondition())
            {
                Failed();
                return;
            }

            if (Condition())
            {
                Acivate();
            }
        }

        public override Transform Target()
        {
            return m_Me;
        }
    }

    public class MoveAroundBehaviour : IWaypointBehaviour
    {
        private DestinationData data = new DestinationData(Vector3.zero);
        public void DoAction(CharacterInfo m_Character, SimpleWaypoint task)
        {
            if (!m_Character.VehicleControl.CharInVehicle)
            {
                // Picks a random point within 10 units of the waypoint, drawn anew each tick so
                // the character keeps wandering; e.g. waypoint (5,2,5) plus offset (3,-2,4) gives
                // (8,0,9), with y then forced to world height 0.
                Vector3 pos = Random.insideUnitSphere * 10 + task.Target().position;
                Debug.LogError("origin pos " + task.Target().position + "target " + pos);
                pos.y = 0;
                m_Character.AI.SetTarget(task.Target());
                m_Character.AI.SetTarget(pos);

                data.m_Position = m_Character.TF.position;
                task.Check(data);
            }
        }
    }
}
