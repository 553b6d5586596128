/*
 * Runs the one side job (SOLTAZO mission) that a quest giver hands out. GetNewMission builds a job
 * of one of the giver's types; StartMission runs it: kills, wrecked cars, stolen cars and course
 * checkpoints (CheckpointsCars) count towards TargetCount, a TimerController tick (at most a second
 * apart) counts the time left from the time passed. Reaching the count (or outliving the timer in
 * Survival) completes the job and pays the reward; the timer running out or the player's death fails
 * it. Every outcome is raised as an event for the givers and passed to the ITaskEventsHandler
 * components in the scene (analytics, ads).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SOLTAZO
{
    public static class SOLTAZOMissionControl
    {
        public static event Action<SOLTAZOMissionInfo> MissionComplete;
        public static event Action MissionFail;
        public static event Action MissionCancel;
        public static event Action<int> MissionRestart;

        /// <summary>
        /// The running job. It stays set after the job ends, and CancelMission, RestartMission and
        /// CallHandlers read it, so CallHandlers needs StartMission to have run first.
        /// </summary>
        private static SOLTAZOMissionInfo m_Info;
        private static bool m_IsTask;
        /// <summary>
        /// Holds the ID of the pending tick timer, or NULL_ID when none is pending. Tick resets it
        /// on entry because the timer that fired is finished.
        /// </summary>
        private static int m_TimerID = TimerController.NULL_ID;
        private static TriggerZone m_CheckPoint;
        /// <summary>
        /// Vehicles already counted in a StealingCars job, so entering the same car again adds
        /// nothing. StartMission clears it.
        /// </summary>
        private static readonly HashSet<VehicleInfo> m_StolenCars = new HashSet<VehicleInfo>();
        /// <summary>
        /// The Time.time value when the job started. Tick subtracts it to get the time passed
        /// instead of counting down tick by tick, so uneven tick intervals cause no drift.
        /// </summary>
        private static float m_StartTime;

        /// <summary>
        /// Идёт задание
        /// </summary>
        public static bool CheckIsTask
        {
            get { return m_IsTask; }
        }

        #region Generation
        /// <summary>
        /// Новое задание для квестгивера giverID одного из типов list
        /// </summary>
        public static SOLTAZOMissionInfo GetNewMission(int giverID, SOLTAZOTypeMission[] list)
        {
            // Picks one of the giver's types at random. A null or empty list falls back to
            // KillingPeople.
            SOLTAZOTypeMission type = list != null && list.Length > 0
                ? list[UnityEngine.Random.Range(0, list.Length)]
                : SOLTAZOTypeMission.KillingPeople;

            bool ru = StaticData.RUL;
            // The integer Random.Range excludes its maximum, so difficulty is 0 to 4. It sets the
            // target count, the Survival time and the reward.
            int difficulty = UnityEngine.Random.Range(0, 5);
            int seconds = 0;

            SOLTAZOMissionInfo info = new SOLTAZOMissionInfo();
            // ID is the type itself, so two jobs of the same type share an ID.
            info.ID = type;
            info.TypeMission = type;
            info.GiverID = giverID;
            info.Difficulty = difficulty;
            info.State = SOLTAZOMissionState.Ready;
            // The giver number is shown 1-based: giverID 0 becomes "Client 1".
            info.Giver = (ru ? "Заказчик " : "Client ") + (giverID + 1);
            info.AddInfo = string.Empty;

            switch (type)
            {
                case SOLTAZOTypeMission.KillingPeople:
                    info.icon = SOLTAZOIconMission.Kill;
                    // Example: difficulty 2 gives 5 kills in 180 seconds.
                    info.TargetCount = 3 + difficulty;
                    seconds = 180;
                    info.Name = ru ? "Заказ" : "Contract";
                    info.Description = ru ? "Убей людей" : "Kill people";
                    break;
                case SOLTAZOTypeMission.CrushTruck:
                    info.icon = SOLTAZOIconMission.CrushTruck;
                    // Integer division: difficulty 0 or 1 gives 1 vehicle, 2 or 3 gives 2, and 4
                    // gives 3.
                    info.TargetCount = 1 + difficulty / 2;
                    seconds = 240;
                    info.Name = ru ? "Дальнобойщик" : "Trucker";
                    info.Description = ru ? "Уничтожь машины" : "Wreck vehicles";
                    break;
                case SOLTAZOTypeMission.StealingCars:
                    info.icon = SOLTAZOIconMission.Car;
                    info.TargetCount = 2 + difficulty / 2;
                    seconds = 300;
                    info.Name = ru ? "Угонщик" : "Car thief";
                    info.Description = ru ? "Угони машины" : "Steal cars";
                    break;
                case SOLTAZOTypeMission.Survival:
                    info.icon = SOLTAZOIconMission.Cops;
                    // A count of 0 makes IsTarget false, so only the timer running out (Tick) can
                    // complete a Survival job.
                    info.TargetCount = 0;
                    // Example: difficulty 4 gives 60 + 60 = 120 seconds.
                    seconds = 60 + difficulty * 15;
                    info.Name = ru ? "Выживание" : "Survival";
                    info.Description = ru ? "Продержись до конца времени" : "Stay alive until the time is up";
                    break;
                case SOLTAZOTypeMission.Courier:
                    info.icon = SOLTAZOIconMission.Courier;
                    info.TargetCount = 1;
                    seconds = 180;
                    info.Name = ru ? "Курьер" : "Courier";
                    info.Description = ru ? "Доставь груз через все точки" : "Deliver the cargo through every point";
                    break;
                case SOLTAZOTypeMission.Rampage:
                    info.icon = SOLTAZOIconMission.Kill;
                    info.TargetCount = 10 + difficulty;
                    seconds = 120;
                    info.Name = ru ? "Бешеный" : "Rampage";
                    info.Description = ru ? "Убей как можно больше людей" : "Kill as many people as you can";
                    break;
                case SOLTAZOTypeMission.AutoRace:
                case SOLTAZOTypeMission.MotoRace:
                    info.icon = SOLTAZOIconMission.Race;
                    // Each count is one finished course, so a race needs 1 to 3 finished courses.
                    info.TargetCount = difficulty / 2 + 1;
                    seconds = 240;
                    info.Name = type == SOLTAZOTypeMission.AutoRace ? (ru ? "Гонка" : "Race") : (ru ? "Мотогонка" : "Moto race");
                    info.Description = ru ? "Пройди трассу через все точки" : "Drive the course through every point";
                    break;
            }

            info.TargetTimer = TimeSpan.FromSeconds(seconds);
            info.CurrentTimer = info.TargetTimer;
            // Each type listed above sets seconds above zero. Only a type with no case keeps 0 and
            // gets no timer.
            info.TypeMissionMod = seconds > 0 ? SOLTAZOTypeMissionMod.Timed : SOLTAZOTypeMissionMod.NoTimed;
            info.IsTarget = info.TargetCount > 0;

            info.Reward = new SOLTAZOReward();
            // Pays money only, 250 per level: difficulty 0 pays 250 and difficulty 4 pays 1250.
            info.Reward.Rewards[CurrencyType.MONEY.ToString()] = 250 * (difficulty + 1);

            return info;
        }
        #endregion

        #region Run
        /// <summary>
        /// Starts a job. A job already running is cancelled first, raising its cancel events while
        /// m_Info still points at it, so only one job runs at a time.
        /// </summary>
        public static void StartMission(SOLTAZOMissionInfo info)
        {
            if (m_IsTask)
            {
                CancelMission();
            }

            m_Info = info;
            // Resets the count and timer, so a reused info object starts fresh.
            m_Info.State = SOLTAZOMissionState.Start;
            m_Info.CurrentCount = 0;
            m_Info.CurrentTimer = m_Info.TargetTimer;
            m_StolenCars.Clear();
            m_IsTask = true;
            m_StartTime = Time.time;

            // These are the same handlers that Stop unsubscribes. The vehicle hook is made only if
            // the player's vehicle control exists at this moment.
            UnitStaticEvents.Death += OnDeath;
            GlobalEventInGame.PlayerIsDeath += OnPlayerDeath;
            if (Player.Info != null && Player.Info.VehicleControl != null)
            {
                Player.Info.VehicleControl.InVehicle += OnInVehicle;
            }

            if (m_Info.TypeMissionMod == SOLTAZOTypeMissionMod.Timed)
            {
                // The first tick comes one second after the start. Untimed jobs get no tick at
                // all.
                m_TimerID = TimerController.StaticAddTimer(1f, Tick);
            }

            // Handlers hear START before the course check, so a course job with no track in the
            // scene reports START, then NONE (sent to OnError), then CANCEL.
            CallHandlers(TaskDefStates.START);

            if (IsCourse(m_Info.TypeMission) && !BeginCourse())
            {
                //трассы нет в сцене - задание невыполнимо
                CallHandlers(TaskDefStates.NONE);
                CancelMission();
            }
        }

        public static void CancelMission()
        {
            // Does nothing when no job runs, so a second call is ignored.
            if (!m_IsTask)
                return;

            // Stop runs first, so anything notified afterwards already reads CheckIsTask as false.
            Stop();
            m_Info.State = SOLTAZOMissionState.Cancel;
            CallHandlers(TaskDefStates.CANCEL);
            if (MissionCancel != null)
                MissionCancel();
        }

        /// <summary>
        /// Ends the job without the Cancel state, handlers or MissionCancel. Only MissionRestart
        /// fires, carrying the giver's ID, and m_Info.State stays Start.
        /// </summary>
        public static void RestartMission()
        {
            if (!m_IsTask)
                return;

            Stop();
            if (MissionRestart != null)
                MissionRestart(m_Info.GiverID);
        }

        /// <summary>
        /// Order matters here: Stop prevents any further counting, the reward is added, listeners
        /// are told, and SaveData runs last so the saved data includes the reward.
        /// </summary>
        private static void Complete()
        {
            Stop();
            m_Info.State = SOLTAZOMissionState.Complete;
            PayReward(m_Info.Reward);
            CallHandlers(TaskDefStates.COMPLETE);
            if (MissionComplete != null)
                MissionComplete(m_Info);
            SaveDataController.SaveData();
        }

        /// <summary>
        /// Failing pays nothing and does not save.
        /// </summary>
        private static void Fail()
        {
            Stop();
            m_Info.State = SOLTAZOMissionState.Fail;
            CallHandlers(TaskDefStates.FAIL);
            if (MissionFail != null)
                MissionFail();
        }

        /// <summary>
        /// Shared teardown for complete, fail, cancel and restart. It also ends the checkpoint
        /// course for every job type, not only course jobs.
        /// </summary>
        private static void Stop()
        {
            m_IsTask = false;
            TimerController.StaticStopTimer(ref m_TimerID);

            UnitStaticEvents.Death -= OnDeath;
            GlobalEventInGame.PlayerIsDeath -= OnPlayerDeath;
            if (Player.Info != null && Player.Info.VehicleControl != null)
            {
                Player.Info.VehicleControl.InVehicle -= OnInVehicle;
            }

            EndCourse();
        }

        private static void PayReward(SOLTAZOReward reward)
        {
            // Pays nothing when the reward is missing or PlayerController.Can is false. Only the
            // MONEY and GEMS keys are read.
            if (reward == null || reward.Rewards == null || !PlayerController.Can)
                return;

            int value;
            if (reward.Rewards.TryGetValue(CurrencyType.MONEY.ToString(), out value))
                PlayerController.I.ControlCurrency.Money += value;
            if (reward.Rewards.TryGetValue(CurrencyType.GEMS.ToString(), out value))
                PlayerController.I.ControlCurrency.Gems += value;
        }

        private static void AddCount()
        {
            m_Info.CurrentCount++;
            // Survival never completes here because its IsTarget is false. Callers check m_IsTask,
            // so counting stops once Complete has run.
            if (m_Info.IsTarget && m_Info.CurrentCount >= m_Info.TargetCount)
            {
                Complete();
            }
        }

        /// <summary>
        /// Example: with a 180-second timer and 179.4 seconds passed, 0.6 seconds are left, so the
        /// next tick is set 0.6 seconds away and the job ends on time instead of up to a second
        /// late.
        /// </summary>
        private static void Tick()
        {
            m_TimerID = TimerController.NULL_ID;
            // A tick that arrives after the job has ended does nothing.
            if (!m_IsTask)
                return;

            m_Info.CurrentTimer = m_Info.TargetTimer - TimeSpan.FromSeconds(Time.time - m_StartTime);
            if (m_Info.CurrentTimer > TimeSpan.Zero)
            {
                m_TimerID = TimerController.StaticAddTimer(Mathf.Min(1f, (float)m_Info.CurrentTimer.TotalSeconds), Tick);
                return;
            }

            // Clamped so the panel never shows a negative time.
            m_Info.CurrentTimer = TimeSpan.Zero;
            // Time running out is a success only for Survival. Every other timed type fails.
            if (m_Info.TypeMission == SOLTAZOTypeMission.Survival)
                Complete();
            else
                Fail();
        }
        #endregion

        #region Game events
        /// <summary>
        /// A death counts only if its damage owner's game object is the player. Null args, damage,
        /// owner or object all count as not the player.
        /// </summary>
        private static bool ByPlayer(DeathArgs args)
        {
            if (args == null || args.Damage == null)
                return false;
            IOwner owner = args.Damage.Owner;
            return owner != null && owner.GameObj != null && owner.GameObj.IsPlayer();
        }

        private static void OnDeath(object sender, DeathArgs args)
        {
            if (!m_IsTask || !ByPlayer(args))
                return;

            Component unit = sender as Component;
            // A sender that is a Component with VehicleInfo counts as a vehicle. Anything else,
            // including a sender that is not a Component, counts as a person.
            bool vehicle = unit != null && unit.GetComponent<VehicleInfo>() != null;

            // Other job types ignore deaths.
            switch (m_Info.TypeMission)
            {
                case SOLTAZOTypeMission.KillingPeople:
                case SOLTAZOTypeMission.Rampage:
                    if (!vehicle)
                        AddCount();
                    break;
                case SOLTAZOTypeMission.CrushTruck:
                    if (vehicle)
                        AddCount();
                    break;
            }
        }

        private static void OnInVehicle(VehicleInfo veh)
        {
            if (!m_IsTask || m_Info.TypeMission != SOLTAZOTypeMission.StealingCars || veh == null)
                return;

            // HashSet.Add returns false for a car already counted, so each distinct vehicle counts
            // once per job.
            if (m_StolenCars.Add(veh))
                AddCount();
        }

        private static void OnPlayerDeath(DeathArgs args)
        {
            // The player dying fails any running job, Survival included.
            if (m_IsTask)
                Fail();
        }
        #endregion

        #region Course
        private static bool IsCourse(SOLTAZOTypeMission type)
        {
            return type == SOLTAZOTypeMission.Courier || type == SOLTAZOTypeMission.AutoRace || type == SOLTAZOTypeMission.MotoRace;
        }

        private static bool BeginCourse()
        {
            CheckpointsCars course = CheckpointsCars.I;
            if (course == null)
                return false;

            // Unsubscribing before subscribing keeps OnCourseFinish from being attached twice.
            // Returns false when the scene has no CheckpointsCars instance.
            course.Finish -= OnCourseFinish;
            course.Finish += OnCourseFinish;
            course.GetNewCourse();
            course.ActivateMainCheckPoint();
            SetCheckPoint(course.MainCheckPoint);
            return true;
        }

        private static void EndCourse()
        {
            SetCheckPoint(null);
            CheckpointsCars course = CheckpointsCars.I;
            if (course != null)
            {
                course.Finish -= OnCourseFinish;
                if (course.MainCheckPoint != null)
                {
                    // Removes the guide arrow and turns off the main checkpoint before the course
                    // is left.
                    CheckPointArrow.Static_Remove(course.MainCheckPoint.transform);
                    course.DeactivateMainCheckPoint();
                }
            }
        }

        /// <summary>
        /// Moves the single Enter subscription to the new zone, so at most one checkpoint is
        /// hooked. Passing null only unhooks.
        /// </summary>
        private static void SetCheckPoint(TriggerZone zone)
        {
            if (m_CheckPoint != null)
                m_CheckPoint.Enter -= OnCheckPoint;
            m_CheckPoint = zone;
            if (m_CheckPoint != null)
                m_CheckPoint.Enter += OnCheckPoint;
        }

        private static void OnCheckPoint()
        {
            CheckpointsCars course = CheckpointsCars.I;
            if (!m_IsTask || course == null)
                return;

            // The zone is unhooked before ReachedActiveMainCheckPoint runs. m_IsTask is read again
            // afterwards because the job may have ended during that call, and then no checkpoint
            // is re-hooked.
            SetCheckPoint(null);
            course.ReachedActiveMainCheckPoint();
            if (m_IsTask && !course.IsFinish())
                SetCheckPoint(course.MainCheckPoint);
        }

        /// <summary>
        /// Each finished course adds one count. If the job is still running, a new course is
        /// generated and its first checkpoint hooked. Example: a race with count 2 completes on its
        /// second finish, while a courier job completes on its first.
        /// </summary>
        private static void OnCourseFinish()
        {
            if (!m_IsTask)
                return;

            AddCount();
            if (m_IsTask)
            {
                CheckpointsCars course = CheckpointsCars.I;
                course.GetNewCourse();
                course.ActivateMainCheckPoint();
                SetCheckPoint(course.MainCheckPoint);
            }
        }
        #endregion

        #region Info
        /// <summary>
        /// Данные текущего задания для панели TasksPanelUI
        /// </summary>
        public static bool GetTaskInfo(ref MissionTaskInfo info)
        {
            // Returns false and leaves info untouched when no job runs.
            if (!m_IsTask)
                return false;

            info.ID = (int)m_Info.TypeMission;
            info.Name = m_Info.Name;
            info.Description = m_Info.Description;
            info.Giver = m_Info.Giver;
            info.icon = (int)m_Info.icon;
            info.Timed = m_Info.TypeMissionMod == SOLTAZOTypeMissionMod.Timed;

            TimeSpan left = m_Info.CurrentTimer;
            // Minutes are not capped at 59. Example: 125 seconds left shows "02:05".
            info.Timer = string.Format("{0:00}:{1:00}", (int)left.TotalMinutes, left.Seconds);
            // The fraction of time left, or 0 when the job has no timer.
            info.TimerProgress = m_Info.TargetTimer.TotalSeconds > 0
                ? (float)(left.TotalSeconds / m_Info.TargetTimer.TotalSeconds) : 0f;

            if (m_Info.IsTarget)
                info.Progress = Mathf.Clamp01((float)m_Info.CurrentCount / m_Info.TargetCount);
            else
                info.Progress = 1f - info.TimerProgress;
            // The cast truncates: 0.666 shows as "66%".
            info.PercentProgress = ((int)(info.Progress * 100)).ToString() + "%";

            List<string> rewards = new List<string>();
            if (m_Info.Reward != null && m_Info.Reward.Rewards != null)
            {
                // Lists amounts only, without currency names, in the dictionary's own order.
                foreach (int value in m_Info.Reward.Rewards.Values)
                    rewards.Add(value.ToString());
            }
            info.Reward = rewards.ToArray();

            return true;
        }
        #endregion

        #region Handlers
        /// <summary>
        /// Each call searches the scene with FindObjectsOfType, so every active MonoBehaviour that
        /// implements ITaskEventsHandler is notified. The type name goes in Name, and states other
        /// than the four handled ones go to OnError.
        /// </summary>
        private static void CallHandlers(TaskDefStates state)
        {
            TaskParams prms = new TaskParams();
            prms.State = state;
            prms.Name = m_Info.TypeMission.ToString();

            MonoBehaviour[] monos = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>();
            for (int i = 0; i < monos.Length; i++)
            {
                ITaskEventsHandler handler = monos[i] as ITaskEventsHandler;
                if (handler == null)
                    continue;

                switch (state)
                {
                    case TaskDefStates.START:
                        handler.OnStart(prms);
                        break;
                    case TaskDefStates.COMPLETE:
                        handler.OnComplete(prms);
                        break;
                    case TaskDefStates.CANCEL:
                        handler.OnCancel(prms);
                        break;
                    case TaskDefStates.FAIL:
                        handler.OnFail(prms);
                        break;
                    default:
                        handler.OnError(prms);
                        break;
                }
            }
        }
        #endregion
    }
}
