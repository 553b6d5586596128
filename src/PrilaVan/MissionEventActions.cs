/*
 * Singleton that reacts to mission state changes from a WholeMissionControllerSpawner. Set moves
 * the MissionChange subscription and the InverseControl back-reference, so one controller drives
 * it at a time. Begin starts the mission, and Restart clears wrecked vehicles. A WaitEnd result
 * runs a black-screen sequence: the player is made immortal and the screen is shown. Its callback
 * then starts the hide, ends immortality when the hide finishes, and either restarts the mission
 * (auto-restart after a fail) or releases it (fail or complete).
 */
using System;
using UnityEngine;

namespace PrilaVan
{
    public class MissionEventActions : MonoSingleton<MissionEventActions>, IInversionControl<WholeMissionControllerSpawner>
    {
        private WholeMissionControllerSpawner m_MissionControl = null; //управлятор миссии.
        private static Action cachedAction;
        [SerializeField]
        private float m_TimeShowBlackScreenOnFail = 0.5f; //показ черного экрана при провале.
        [SerializeField]
        private float m_TimeHideBlackScreenOnFail = 2.00f; //Прятанье.
        [SerializeField]
        private float m_TimeShowBlackScreenOnComplete = 0.5f; //показ черного экрана при выполнении цели.
        [SerializeField]
        private float m_TimeHideBlackScreenOnComplete = 2.00f; //Прятанье.

        /// <summary>
        /// Passing null only detaches the current controller.
        /// </summary>
        public void Set(WholeMissionControllerSpawner obj)
        {
            // Unsubscribing the old controller stops it from calling OnChange after the swap.
            if(m_MissionControl != null)
            {
                m_MissionControl.MissionChange -= OnChange;
                m_MissionControl.InverseControl = null;
            }

            m_MissionControl = obj;

            if (m_MissionControl != null)
            {
                m_MissionControl.MissionChange += OnChange;
                m_MissionControl.InverseControl = this;
            }
        }

        /// <summary>
        /// States not handled here are ignored.
        /// </summary>
        private void Active(WholeMissionInfo info)
        {
            switch(info.State)
            {
                case WholeState.Begin:
                    OnBegin();
                break;

                case WholeState.Start:
                    OnStart();
                break;

                case WholeState.Restart:
                    OnRestart();
                break;

                case WholeState.WaitEnd:
                    OnWaitEnd(info.Result, info.IsAutoRestart);
                break;

                case WholeState.End:
                    OnEnd();
                break;
            }
        }

        private void OnWaitEnd(WholeResult result, bool restart)
        {
            switch(result)
            {
                case WholeResult.Fail:

                    // A fail marked for auto-restart skips the fail sequence and its cleanup.
                    if (restart == true)
                    {
                        OnAutoRestart();
                        return;
                    }

                    OnFail();
                    break;

                case WholeResult.Complete:
                    OnComplete();
                    break;
            }
        }

        /// <summary>
        /// Dispatches on the state info only.
        /// </summary>
        private void OnChange(MonoBehaviour m, WholeMissionInfo info)
        {
            Active(info);
        }

        private void OnBegin()
        {
            m_MissionControl.StartMission();
        }

        private void OnStart()
        {
        }

        /// <summary>
        /// Все в ноль.
        /// </summary>
        private void Completed()
        {
            // Clears checkpoint arrows and passes the Default priority to the map icon controller.
            CheckPointArrow.Static_Clear();
            Maps.MapObjectController.I.IconsLessThanPriority(Maps.PriorityMapIcon.Default);
        }

        private void OnRelease()
        {
            // Guarded because Set may have detached the controller.
            if(m_MissionControl != null)
                m_MissionControl.ReleaseMission();
        }

        private void ImmortalPlayer(bool state)
        {
            Player.Info.LifeControl.Immortal = state;
        }


        private void CheckDeadPlayer()
        {
            if (Player.Info.LifeControl.Lived == false)
            {
            }
        }

        /// <summary>
        /// The player stays immortal while the screen is black.
        /// </summary>
        private void OnAutoRestart()
        {
            ImmortalPlayer(true);
            BlackScreen.StaticShow(m_TimeShowBlackScreenOnFail, OnNextAutoRestart, true);
        }

        private void OnNextAutoRestart()
        {
            CheckDeadPlayer();

            // Immortality ends only when the hide finishes, while RestartMission runs at once.
            BlackScreen.StaticHide(m_TimeHideBlackScreenOnFail, () => { ImmortalPlayer(false); }, false);
            m_MissionControl.RestartMission();
        }

        private void OnRestart()
        {
            WreckedVehiclesController.Static_Clear();
        }

        private void OnFail()
        {
            TimerController.StaticAddTimer(2.50f, () => { }, true);
            // Fail and complete clear the navigation aids before the fade, unlike auto-restart.
            Completed();
            ImmortalPlayer(true);
            BlackScreen.StaticShow(m_TimeShowBlackScreenOnFail , OnNextFail , true);
        }
        
        private void OnNextFail()
        {
            CheckDeadPlayer();
     
            BlackScreen.StaticHide(m_TimeHideBlackScreenOnFail, () => { ImmortalPlayer(false); }, true);
            // Releasing starts together with the hide, without waiting for it to finish.
            OnRelease();
        }

        private void OnComplete()
        {
            Completed();
            ImmortalPlayer(true);
            BlackScreen.StaticShow(m_TimeShowBlackScreenOnComplete, OnNextComplete, false);
        }

        private void OnNextComplete()
        {
            // As on fail, the release follows the start of the hide, not its end.
            BlackScreen.StaticHide(m_TimeHideBlackScreenOnComplete, () => { ImmortalPlayer(false); }, false);
            OnRelease();
        }

        private void OnEnd()
        {
        }
    }
}
