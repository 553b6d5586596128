/*
 * Routes each waypoint to its behaviour by exact runtime type, using a table built once in the
 * static constructor. Paired types such as Destination and DestinationCubic get separate
 * instances, so DestinationBehaviour's cached state is per type, not per waypoint.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PrilaVan
{
    public class WrapperWaipointToBehaviour
    {
        private static Dictionary<System.Type, IWaypointBehaviour> m_Table;

        static WrapperWaipointToBehaviour()
        {
            var dic = new Dictionary<System.Type, IWaypointBehaviour>();
            dic.Add(typeof(Destination), new DestinationBehaviour());
            dic.Add(typeof(DestinationCubic), new DestinationBehaviour());
            dic.Add(typeof(MoveAround), new MoveAroundBehaviour());
            dic.Add(typeof(GetIn), new GetInBehaviour());
            dic.Add(typeof(GetInWithSpawner), new GetInBehaviour());
            dic.Add(typeof(GetOut), new GetOutBehaviour());
            dic.Add(typeof(ChaseTarget), new ChaseTargetBehaviour());
            dic.Add(typeof(ChasePlayer), new ChaseTargetBehaviour());
            dic.Add(typeof(Trigger), new TriggerBehaviour());
            dic.Add(typeof(Kill), new KillBehaviour());
            dic.Add(typeof(KillWithSpawner), new KillBehaviour());
            m_Table = dic;
        }

        public static void DoAction(CharacterInfo m_Character, SimpleWaypoint task)
        {
            IWaypointBehaviour beh;
            // GetType matches only the exact type, so a subclass of a listed waypoint is not
            // found, and unlisted types are ignored without error.
            if (m_Table.TryGetValue(task.GetType(), out beh))
            {
                beh.DoAction(m_Character, task);
            }
        }
    }
}
