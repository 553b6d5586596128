/*
 * Drives a spawned vehicle through the mission's waypoints with no character. Start takes the
 * VehicleInfo from the spawner, makes every task's activation stop the car, and starts the
 * mission. Each frame a Destination task gets the car's position, and the traffic AI is pointed at
 * it when needed.
 */
using UnityEngine;

namespace PrilaVan
{
    public class BotCarMission : IMission
    {
        [SerializeField]
        private SpawnerForWaypoint m_Prefab;
        private VehicleInfo m_Veh;
        private GtaStyleCarController gta;

        protected void Start()
        {
            m_Veh = m_Prefab.Get().GetComponent<VehicleInfo>();

            for (int i = 0; i < m_Tasks.Count; ++i)
            {
                m_Tasks[i].OnActivation += Stop;
            }

            gta = m_Veh.GetComponent<GtaStyleCarController>();
            StartMission();
        }

        private void Stop()
        {
            gta.StopCar();
        }

        void Update()
        {
            SimpleWaypoint m_Task = GetCurrentTarget();

            // The as-cast yields null, and so false, unless the task is a Destination or derives
            // from it.
            if (m_Task as Destination)
            {
                TSTrafficAI AI = m_Veh.GetComponent<TSTrafficAI>();

                m_Task.Check(new DestinationData(m_Veh.TF.position));

                // Retargets only when the AI is in neither GoTarget nor FollowPath, so a drive in
                // progress is not reset each frame.
                if (AI.behaviorSelector != TSTrafficAI.AIMode.GoTarget &&
                    AI.behaviorSelector != TSTrafficAI.AIMode.FollowPath)
                {
                    AI.NextTarget = m_Task.Target().position;
                    AI.SetChaseTarget(m_Task.Target());
                    AI.SetTarget(m_Task.Target());
                    AI.behaviorSelector = TSTrafficAI.AIMode.GoTarget;
                }
            }
        }
    }
}
