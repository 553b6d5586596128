/*
 * Runs a mission's waypoints for one character. Start picks the character, from a spawner when one
 * is set, and hooks its vehicle enter and exit events to the current task. It then starts the
 * mission after m_Delay seconds, and IsMissionEnd stays true until then. While the character lives
 * and the check timer fires, Update sets the desired speed from the task and hands the task to
 * WrapperWaipointToBehaviour, unless the bot AI is in combat.
 */
using System.Collections;
using UnityEngine;

namespace PrilaVan
{
    public class IBotMission : IMission
    {
        [SerializeField]
        protected IObjectForWaypoint m_PrefabCharacter;
        [SerializeField]
        protected CharacterInfo m_Character;

        [SerializeField]
        protected float m_Delay;

        private MasterAI.IMyMasterAI m_BotAI;
        private TSTrafficAI m_CarAI;

        private MasterAI.MemberAI m_MemberAI;

        /// <summary>
        /// Caches the master-AI component; CheckSpeed and the combat check in Update go through it,
        /// so the character needs one.
        /// </summary>
        protected void SetCharacter(CharacterInfo character)
        {
            m_Character = character;
            m_BotAI = m_Character.GetComponent<MasterAI.IMyMasterAI>();
            
        }

        IEnumerator StartMission(float delay)
        {
            yield return new WaitForSeconds(delay);
            StartMission();
            // IsMissionEnd is cleared only after StartMission, so Update does nothing during the
            // delay.
            IsMissionEnd = false;
        }

        protected void Start()
        {
            IsMissionEnd = true;

            // A spawner, when set, replaces any character given in the inspector or by a subclass;
            // its object must already exist at Start.
            if (m_PrefabCharacter != null)
            {
                m_Character = m_PrefabCharacter.Get().GetComponent<CharacterInfo>();   
            }

            if (m_Character != null)
            {
                SetCharacter(m_Character);
                // GetInBehaviour and GetOutBehaviour never report completion themselves, so these
                // events pass the vehicle to the current task as GetInData or GetOutData.
                m_Character.VehicleControl.InVehicle += OnSeatTarget;
                m_Character.VehicleControl.OutVehicle += OnSeatOutTarget;
            }
            

            StartCoroutine(StartMission(m_Delay));
        }

        public void OnSeatOutTarget(VehicleInfo veh)
        {
            var task = GetCurrentTarget();

            if (task != null)
            {
                task.Check(new GetOutData(veh));
            }
        }

        public void OnSeatTarget(VehicleInfo veh)
        {
            var task = GetCurrentTarget();

            if (task != null)
            {
                task.Check(new GetInData(veh));
            }
        }

        /// <summary>
        /// Maps the task speed to both the on-foot move type and the car's maximum speed, e.g. Half
        /// gives Walk and 30; the car AI is looked up only when null and dropped when on foot.
        /// </summary>
        private void CheckSpeed(SimpleWaypoint task)
        {
            if (task != null)
            {
                if (!m_Character.VehicleControl.CharInVehicle)
                {
                    m_CarAI = null;
                }
                else
                {    
                    var m_Car = m_Character.VehicleControl.GetCurrentVehicle();
                    if (m_CarAI == null)
                    {
                        m_CarAI = m_Car.GetComponent<TSTrafficAI>();
                    }
                }

                // Any other speed value leaves both settings unchanged.
                switch (task.Speed())
                {
                    case WaypointSpeed.None:
                        {
                            m_BotAI.SetDesireSpeed(TypeLinearMove.Idle, task.SpeedPiority());
                            if (m_CarAI != null)
                            {
                                m_CarAI.SetMaxSpeed(0f);
                            }

                            break;
                        }
                    case WaypointSpeed.Half:
                        {
                            m_BotAI.SetDesireSpeed(TypeLinearMove.Walk, task.SpeedPiority());
                            if (m_CarAI != null)
                            {
                                m_CarAI.SetMaxSpeed(30f);
                            }

                            break;
                        }
                    case WaypointSpeed.Full:
                        {
                            m_BotAI.SetDesireSpeed(TypeLinearMove.Run, task.SpeedPiority());
                            if (m_CarAI != null)
                            {
                                m_CarAI.SetMaxSpeed(160f);
                            }

                            break;
                        }

                }

            }
        }

        protected void Update()
        {
            // A dead character stops all waypoint processing.
            if (!m_Character.LifeControl.Lived)
            {
                return;
            }

            if (IsMissionEnd)
            {
                return;
            }
            // m_CheckTimer, inherited from IMission, throttles processing and is refilled after
            // each tick, including ticks paused for combat.
            if (m_CheckTimer != null && m_CheckTimer.Tick())
            {
                // While the master AI reports Combat, waypoints are neither acted on nor checked.
                if (m_BotAI.GetBehavior() != MasterAI.GroupBehavior.Combat)
                {
                    var task = GetCurrentTarget();
                    CheckSpeed(task);

                    WrapperWaipointToBehaviour.DoAction(m_Character, task);
                }

                m_CheckTimer.SetTimerToMax();
            }
        }
    }
}
