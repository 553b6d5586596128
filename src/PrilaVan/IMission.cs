/*
 * Runs a mission as an ordered queue of waypoints whose head is the active task. StartMission must
 * be called first: it registers the end flag, hides the map markers of later tasks when
 * configured, and activates the head. A waypoint's OnActivation leads to TargetComplete, which
 * moves the head into the completed and important histories, clears the arrow and activates the
 * next task. Once the queue is empty it reports success through OnCompleteMission.
 * ReturnLastTarget and ReturnImportantTarget push the last recorded task back to the front, and
 * event messages are buffered and sent to GlobalMissionEvents tagged with the concrete mission
 * type.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace PrilaVan
{
    public class IMission : MonoBehaviour
    {
        /// <summary>
        /// When false, no CheckPointArrow is ever shown or cleared.
        /// </summary>
        [SerializeField]
        private bool m_VisibleWaypoints = true;

        [SerializeField]
        protected List<SimpleWaypoint> m_Tasks;

        /// <summary>
        /// Tasks listed here stay in the queue but never get a checkpoint arrow.
        /// </summary>
        [SerializeField]
        protected List<SimpleWaypoint> m_HiddenTasks;

        /// <summary>
        /// When true, a task's IMissionMapObject is active only while that task is the head.
        /// </summary>
        [SerializeField]
        private bool m_HideInactiveWaipoints;

        [SerializeField]
        private bool m_KickPlayerFromVehicleOnComplete;

        public const int FAIL_ID = -1;

        public const int SIMPLE_EVENT = 1;

        /// <summary>
        /// Raised with true when the task queue runs out. StartMission adds the handler that sets
        /// IsMissionEnd, and CallEnd invokes the delegate without a null check.
        /// </summary>
        public Action<bool> OnCompleteMission;

        protected bool IsMissionEnd;

        #region task
        /// <summary>
        /// Histories that ReturnTask pops from the end; important tasks appear in both lists, and
        /// popping one list leaves the other untouched.
        /// </summary>
        protected List<SimpleWaypoint> m_ComleteTasks = new List<SimpleWaypoint>(20);
        protected List<SimpleWaypoint> m_ImportantTasks = new List<SimpleWaypoint>(20);

        #endregion


        protected void ShowTooltip(bool state = false, string str = null)
        {
            HelperForMission.ShowTooltip(state, str);
        }

        protected void AddEventMessage(string msg)
        {
            m_EventMessages.Add(msg);
        }

        protected void AddEventMessage(string msg1, string msg2)
        {
            m_EventMessages.Add(msg1);
            m_EventMessages.Add(msg2);
        }

        protected void AddEventMessage(string msg1, string msg2, string msg3)
        {
            m_EventMessages.Add(msg1);
            m_EventMessages.Add(msg2);
            m_EventMessages.Add(msg3);
        }


        protected void AddEventMessage(string msg1, string msg2, string msg3, string msg4)
        {
            m_EventMessages.Add(msg1);
            m_EventMessages.Add(msg2);
            m_EventMessages.Add(msg3);
            m_EventMessages.Add(msg4);
        }



        /// <summary>
        /// Every overload appends to the buffer in argument order; nothing is sent until
        /// SetSimpleEvent() or SetFailEvent() flushes it.
        /// </summary>
        protected void AddEventMessage(params string[] msgs)
        {
            m_EventMessages.AddRange(msgs);
        }

        /// <summary>
        /// Sends a single message at once, bypassing the buffer and leaving it as it is; null or
        /// empty text sends nothing.
        /// </summary>
        protected void SetSimpleEvent(string msg)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                GlobalMissionEvents.CallMissionEvent(GetType(), GlobalMissionEvents.TypeMissionEvent.SimpleEvent, msg);
            }
        }

        /// <summary>
        /// Flushes the buffer as a simple event only when it holds messages.
        /// </summary>
        protected void SetSimpleEvent()
        {
            if (m_EventMessages.Count > 0)
            {
                SetEvent(SIMPLE_EVENT);
            }
        }

        protected void SetFailEvent()
        {
            if (m_EventMessages.Count > 0)
            {
                SetEvent(FAIL_ID);
            }
        }

        protected void SetFailEvent(string msg)
        {
            SetEvent(FAIL_ID, msg);
        }

        /// <summary>
        /// Ids other than FAIL_ID and SIMPLE_EVENT map to None and send nothing; the buffer is not
        /// touched here.
        /// </summary>
        protected void SetEvent(int id, string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }

            GlobalMissionEvents.TypeMissionEvent missionEvent = GlobalMissionEvents.TypeMissionEvent.None;

            if (id == FAIL_ID)
                missionEvent = GlobalMissionEvents.TypeMissionEvent.Fail;
            if (id == SIMPLE_EVENT)
                missionEvent = GlobalMissionEvents.TypeMissionEvent.SimpleEvent;

            if (missionEvent != GlobalMissionEvents.TypeMissionEvent.None)
            {
                GlobalMissionEvents.CallMissionEvent(GetType(), missionEvent, msg);
            }
        }

        /// <summary>
        /// Sends the buffered list and then clears it. The clear runs even for unmapped ids, so
        /// those discard the queued messages.
        /// </summary>
        protected void SetEvent(int id)
        {
            GlobalMissionEvents.TypeMissionEvent missionEvent = GlobalMissionEvents.TypeMissionEvent.None;

            if (id == FAIL_ID)
                missionEvent = GlobalMissionEvents.TypeMissionEvent.Fail;
            if (id == SIMPLE_EVENT)
                missionEvent = GlobalMissionEvents.TypeMissionEvent.SimpleEvent;

            if (missionEvent != GlobalMissionEvents.TypeMissionEvent.None)
            {
                GlobalMissionEvents.CallMissionEvent(GetType(), missionEvent, m_EventMessages);
            }

            m_EventMessages.Clear();
        }

        private List<string> m_EventMessages = new List<string>(10);

        /// <summary>
        /// Credits the damage owner's GameObject and falls back to the damage source when that is a
        /// GameObject; a message is added only when IdentifiersUtility resolves a name.
        /// </summary>
        private void GetReasonPlayerDeath(DeathArgs args)
        {
            IOwner ownerDamge = args.Damage.Owner;

            GameObject go = ownerDamge != null ? ownerDamge.GameObj : null;

            if (go == null)
            {
                go = args.Damage.Source as GameObject;
            }

            string name;
            if (IdentifiersUtility.GetIdName(go, out name))
            {
                AddEventMessage(name);
            }

        }

        /// <summary>
        /// Order matters: the fixed death message, then the cause, then any messages the subclass
        /// hook adds all go out together as one simple event.
        /// </summary>
        public void OnEventPlayerDeath(DeathArgs args)
        {
            AddEventMessage("Игрок погиб");
            GetReasonPlayerDeath(args);
            OnPlayerDeath(args);
            SetSimpleEvent();
        }

        virtual protected void OnPlayerDeath(DeathArgs args)
        {

        }

        public bool KickPlayerFromVehicleOnComplete
        {
            get
            {
                return m_KickPlayerFromVehicleOnComplete;
            }
        }

		protected MasterTimer m_CheckTimer;

        public SimpleWaypoint GetCurrentTarget()
        {
            return (m_Tasks.Count > 0) ? m_Tasks[0] : null;
        }


        /// <summary>
        /// Unsubscribing stops a completed or replaced waypoint from completing the current task
        /// later.
        /// </summary>
        private void DeactiveTask(SimpleWaypoint task)
        {
            task.OnActivation -= TargetComplete;

            if (m_HideInactiveWaipoints)
            {
                var mapObject = task.GetComponent<IMissionMapObject>();
                if (mapObject != null)
                {
                    mapObject.Deactivate();
                }
            }
        }

        private void ActiveTask(SimpleWaypoint task)
        {
            // Removing before adding means repeated activation never stacks handlers.
            task.OnActivation -= TargetComplete;
            task.OnActivation += TargetComplete;

            if (m_HideInactiveWaipoints)
            {
                var mapObject = task.GetComponent<IMissionMapObject>();
                if (mapObject != null)
                {
                    mapObject.Activate();
                }
            }

            SetTimer(task);
            SetNewTarget(task);

        }

        private bool CheckIsTasks()
        {
            return (m_Tasks.Count > 0);
        }
        /// <summary>
        /// Null entries at the head are dropped and the next one is tried; an empty queue ends the
        /// mission as a success.
        /// </summary>
        private void SetNewTask()
        {

            if (CheckIsTasks())
            {

                SimpleWaypoint task = m_Tasks[0];
                if (task != null)
                {
                    ActiveTask(task);
                }
                else
                {
                    m_Tasks.RemoveAt(0);
                    SetNewTask(); //error, remove from array
                }
            }
            else CallEnd(true);
        }

        /// <summary>
        /// Records the finished head, drops its arrow, then activates the next head so that its
        /// arrow is the one left.
        /// </summary>
        private void TargetComplete()
        {
            CompleteTask();

            ClearTarget();

            SetNewTask();
        }


        protected void CallEnd(bool state)
        {
            OnCompleteMission(state);
        }

        private void ReturnTask(List<SimpleWaypoint> from)
        {
            // Needs both a history entry and a current head; otherwise it just reactivates the
            // current head, or ends the mission if none remain.
            if ((from.Count > 0) && (m_Tasks.Count > 0))
            {

                ClearTarget();

                SimpleWaypoint task = m_Tasks[0];
                if (task != null)
                {
                    DeactiveTask(task);
                }

                // Example: queue [C] with history [A, B] becomes queue [B, C] with history [A];
                // B's activation is reset and B becomes active while C is deactivated. Null
                // history entries are discarded and the next one is popped.
                int end_index = from.Count - 1;
                task = from[end_index];
                from.RemoveAt(end_index);


                if (task != null)
                {
                    task.SetActivateToFalse();
                    m_Tasks.Insert(0, task);
                    ActiveTask(task);
                }
                else
                {
                    ReturnTask(from);
                }
            }
            else
            {
                SetNewTask();
            }
        }

        /// <summary>
        /// A null head is still removed, so the queue always advances by one.
        /// </summary>
        private void CompleteTask()
        {
            if (!CheckIsTasks())
            {
                return;
            }

            SimpleWaypoint task = m_Tasks[0];

            if (task != null)
            {
                m_ComleteTasks.Add(task);

                if (task.IsImportant())
                    m_ImportantTasks.Add(task);

                DeactiveTask(task);
            }

            m_Tasks.RemoveAt(0);
        }

        /// <summary>
        /// One MasterTimer is created on first use, then reset for each new task rather than
        /// replaced.
        /// </summary>
        private void SetTimer(SimpleWaypoint targ)
        {
            if (m_CheckTimer == null)
            {
                m_CheckTimer = new MasterTimer(targ.Timer(), targ.Timer(), 1f);
            }
            else m_CheckTimer.Set(targ.Timer(), targ.Timer(), 1f);
        }

        public void ReturnLastTarget()
        {
            ReturnTask(m_ComleteTasks);
        }

        public void ReturnImportantTarget()
        {
            ReturnTask(m_ImportantTasks);
        }

        private void AddCheckPoint(SimpleWaypoint targ)
        {
            ClearTarget();
			CheckPointArrow.Static_AddTarget(targ.Target());
        }

        private void SetNewTarget(SimpleWaypoint targ)
        {
            ClearTarget();

            // Hidden tasks still clear the previous arrow but get no new one.
            if (m_VisibleWaypoints && targ != null)
            {
                if (m_HiddenTasks.Count > 0 && m_HiddenTasks.FindIndex(b => b == targ) != -1)
                {
                    return;
                }

                AddCheckPoint(targ);
            }
        }

        private void ClearTarget()
        {
            if (m_VisibleWaypoints)
            {
				CheckPointArrow.Static_Clear();
            }
        }

        public void StartMission()
        {
            m_EventMessages.Clear();

            // Each call adds another handler, and the handler only marks the mission as ended.
            OnCompleteMission += (b) => { IsMissionEnd = true; };

            if(m_HideInactiveWaipoints)
            {
                // Starts at 1 because SetNewTask activates the head right after.
                for (int i = 1; i < m_Tasks.Count; i++)
                {
                    var mapObject = m_Tasks[i].GetComponent<IMissionMapObject>();
                    if (mapObject != null)
                    {
                        mapObject.Deactivate();
                    }
                }
            }

            SetNewTask();
        }
    }
}
