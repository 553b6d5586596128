/*
 * Runs up to three optional phases in order, an opening cutscene, the mission, then a closing
 * cutscene, and reports the outcome through End. Each phase has a counter: 0 not started, 1
 * running, 2 done. A phase is pending when its object is assigned and its counter is not 2, and
 * Next starts the first pending phase or raises End(true) when none remain. Cutscene EndEvent and
 * the mission's OnCompleteMission call back to close their phase before calling Next, while a
 * failed mission raises End(false) instead. The player's death is subscribed only while the
 * mission phase runs.
 */
using System;
using UnityEngine;

namespace PrilaVan {
    /// <summary>
    /// Управляет состоянием миссии в виде 3 состояний -  IBEGIN(до),IMISSION(в процессе) и IEND(после )<br></br>
    /// Отвечает за активацию/деактивацию миссий(кат сцен)(кроме самой миссии)
    /// </summary>
    public class SubMission : MonoBehaviour {
        public CameraEffectCutScene Before;
        public IMission Mission;
        public CameraEffectCutScene After;
        public Transform MissionRespawnPoint;
        public event Action<bool> End;
        private int m_IsBefore;
        private int m_IsMission;
        private int m_IsAfter;

        public static event Func<bool> SkipBefore;
        public static event Func<bool> SkipAfter;
        /// <summary>
        /// For Skip Before and After state
        /// </summary>
        public static void InitSkips(Func<bool> _before, Func<bool> _after) {
            SkipBefore = _before;
            SkipAfter = _after;
        }

        #region Part
       

        /// <summary>
        /// A running phase (1) still counts as pending; only 2 removes it from the chain.
        /// </summary>
        private bool IsBefore => m_IsBefore != 2 && Before != null;
        private bool IsMission => m_IsMission != 2 && Mission != null;
        private bool IsAfter => m_IsAfter != 2 && After != null;

        private bool IsNoEndAll => IsBefore || IsMission || IsAfter;

        /// <summary>
        /// Forwards the death to the mission, then reports failure through OnCompleteMission, which
        /// while the mission runs reaches EndMission(false).
        /// </summary>
        private void DeathPlayer(object sender, DeathArgs args) {
            if(Mission!=null) {
                Mission.OnEventPlayerDeath(args);
            }
            if (Mission.OnCompleteMission != null) {
                Mission.OnCompleteMission(false);
            }
        }

        private void ActiveBefore(bool state) {
            if (state) {
                m_IsBefore = 1;

                Before.SetAutomaticStart();
                Before.EndEvent += EndBefore;
                Before.gameObject.SetActive(true);
            }
            else {
                m_IsBefore = 2;

                KickPlayer(Before.KickInVehicle);
                Before.EndEvent -= EndBefore;

                // The counter is already 2 here, so the object is hidden only if another phase is
                // still pending. The last phase to finish stays active: ending Before with a
                // Mission pending hides Before, while ending After with nothing left does not.
                if (IsNoEndAll) {
                    Before.gameObject.SetActive(false);
                }
            }
        }

        private void EndBefore() {
            if (IsBefore) {
                ActiveBefore(false);
            }
            Next();
        }

        private void EndAfter() {
            if (IsAfter) {
                ActiveAfter(false);
            }

            Next();
        }

        private void ActiveMission(bool state) {
            if (state) {
                m_IsMission = 1;

                Mission.OnCompleteMission += EndMission;
                DeathPlayerEvent(true);
                Mission.gameObject.SetActive(true);
            }
            else {
                m_IsMission = 2;

                Mission.OnCompleteMission -= EndMission;
                DeathPlayerEvent(false);
                KickPlayer(Mission.KickPlayerFromVehicleOnComplete);

                if (IsNoEndAll) {
                    Mission.gameObject.SetActive(false);
                }
            }
        }

        private void ActiveAfter(bool state) {
            if (state) {
                m_IsAfter = 1;

                After.SetAutomaticStart();
                After.EndEvent += EndAfter;
                After.gameObject.SetActive(true);
            }
            else {
                m_IsAfter = 2;

                KickPlayer(After.KickInVehicle);
                After.EndEvent -= EndAfter;

                if (IsNoEndAll) {
                    After.gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Order is fixed: Before, then Mission, then After. Each closing handler sets its counter
        /// to 2 first, so Next moves on rather than restarting the same phase.
        /// </summary>
        private void Next() {
            if (IsBefore) {
                ActiveBefore(true);
            }
            else //IBEFORE
              if (IsMission) {
                ActiveMission(true);
            }
            else//IMISSION
              if (IsAfter) {
                ActiveAfter(true);
            }
            else { //IAFTER
                CompleteSubMission();
            }
        } //NEXT PART
        private class InnerCutscene {
            private CameraEffectCutScene m_CutScene;
            public bool Can => m_CutScene != null;

            /// <summary>
            /// Does nothing when no cutscene is held. Unlike ActiveBefore, stopping always hides
            /// the cutscene object.
            /// </summary>
            public void Active(bool state, Action act) {
                if (!Can) return;
                if (state) {
                    m_CutScene.SetAutomaticStart();
                    m_CutScene.EndEvent += act;
                    m_CutScene.gameObject.SetActive(true);
                }
                else {
                    m_CutScene.EndEvent -= act;
                    m_CutScene.gameObject.SetActive(false);
                }
            }
        }
        #endregion
        public void Begin() {
            Next();
        }

        public void Release() {
            Destroy(gameObject);
        }

        private void CallEnd(bool state) {
            if (End != null) {
                End(state);
            }
        }

        private void CompleteSubMission() {
            CallEnd(true);
        }

        /// <summary>
        /// IsMission guards against closing the phase twice. Success continues to After; failure
        /// raises End(false) and skips After.
        /// </summary>
        private void EndMission(bool success) {
            if (IsMission) {
                ActiveMission(false);
            }

            if (success) {
                Next();
            }
            else {
                CallEnd(false);
            }
        }

        private void FailedMission(GameObject obj) {
            EndMission(false);
        }

        /// <summary>
        /// true forces the player out of the vehicle. Otherwise the vehicle control's transform is
        /// detached from its parent, with an error logged when the character is still inside a
        /// vehicle.
        /// </summary>
        private void KickPlayer(bool state) {
            if (state) {
                PlayerController.I.PlayerTarget.VehicleControl.GetOutOfVehicle(MotoVisualRemove.Force, true);
            }
            else {
                if (PlayerController.I.PlayerTarget.VehicleControl.CharInVehicle) {
                    Debug.LogError("Возможен баг, когда машина удаляется вместе с префабом, а игрок не вышел");
                }
                PlayerController.I.PlayerTarget.VehicleControl.transform.SetParent(null);
            }
        }

        private void OnDisable() {
            DeathPlayerEvent(false);
        }

        /// <summary>
        /// Skipped when PlayerController.Can is false; removing before adding keeps the handler
        /// from being attached twice.
        /// </summary>
        private void DeathPlayerEvent(bool state) {
            if (!PlayerController.Can)
                return;

            PlayerController.I.PlayerTarget.LifeControl.AfterDeath -= DeathPlayer;
            if (state) {
                PlayerController.I.PlayerTarget.LifeControl.AfterDeath += DeathPlayer;
            }
        }
    }
}
