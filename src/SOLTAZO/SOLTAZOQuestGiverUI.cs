/*
 * Fills the giver panel from a SOLTAZOQuestGiverInfo. For Ready it shows the available panel with
 * mission text, icons and reward lines. For Wait it shows the unavailable panel with a countdown
 * from SOLTAZOTimeController and listens to SOLTAZOQuestGiverControl.Change, so when the giver's
 * state changes, Show runs again and can switch panels. Hide undoes the timer and that
 * subscription. AcceptMission and CancelMission are button handlers that notify the control and
 * then hide the panel.
 */
using System;
using Obfuscator.Attribute;
using UnityEngine;
using UnityEngine.UI;

namespace SOLTAZO
{
    public class SOLTAZOQuestGiverUI : IPanelElementUI
    {
        public static SOLTAZOQuestGiverUI I;

        [SerializeField]
        GameObject PanelSOLTAZOQuestGiverUI;
        [SerializeField]
        GameObject PanelAvailable;
        [SerializeField]
        GameObject PanelNotAvailable;      

        public Text Name, Description, Timer, Count;
        public Image CurrentFaceQuestGiver;
        public Image MissionIcon, MissionIcon1, MissionIcon2;
        public Text[] RewardText;
        public Text TimerWait;

      

        public static bool Can {
            get {
                return I != null && I.gameObject != null;
            }
        }


        public void Show(SOLTAZOQuestGiverInfo info) {
            Active(true);
            // Stops any countdown left from an earlier Show. DeactivateTimer also raises TimerEnd,
            // which unsubscribes OnChangeTime.
            SOLTAZOTimeController.I.DeactivateTimer();
            if(!PanelSOLTAZOQuestGiverUI.activeSelf)
                PanelSOLTAZOQuestGiverUI.SetActive(true);
            if (info.State == SOLTAZOQuestGiverState.Ready) {
                if (PanelNotAvailable.activeSelf)
                    PanelNotAvailable.SetActive(false);
                if (!PanelAvailable.activeSelf)
                    PanelAvailable.SetActive(true);



                SOLTAZOMissionInfo mInfo = info.MissionInfo;
                MissionIcon.sprite = IconsData.GetSpriteIconFormID((int)mInfo.icon);
                MissionIcon1.sprite = IconsData.GetSpriteIconFormID((int)mInfo.icon);
                CurrentFaceQuestGiver.sprite = info.FaceImage;

                Name.text = mInfo.Name;
                Description.text = mInfo.Description;
                // A zero TargetTimer means no time limit, and StaticData.RUL picks the Russian
                // text.
                if (mInfo.TargetTimer == TimeSpan.Zero)
                    Timer.text = StaticData.RUL ? "Не ограничено" : "Not limited";
                else
                    Timer.text = mInfo.TargetTimer.ToString();
                Count.text = mInfo.TargetCount.ToString();

                // For the two race types the count shows Difficulty / 2 + 1 with integer division,
                // so Difficulty 5 gives 3.
                if (mInfo.TypeMission == SOLTAZOTypeMission.AutoRace || mInfo.TypeMission == SOLTAZOTypeMission.MotoRace)
                    Count.text = ((mInfo.Difficulty / 2) + 1).ToString();

                int cnt = 0;
                Text t;

                foreach (string item in mInfo.Reward.Rewards.Keys)
                {
                    t = RewardText[cnt++];
                    if (!t.gameObject.activeSelf)
                        t.gameObject.SetActive(true);
                    t.text = "+" + mInfo.Reward.Rewards[item].ToString();
                }
                    // Hides every slot left unused by the rewards. With 2 rewards and 4 slots,
                    // slots 2 and 3 are hidden.
                    for (; cnt < RewardText.Length; cnt++)
                    {
                        t = RewardText[cnt];
                        if (RewardText[cnt].gameObject.activeSelf)
                            RewardText[cnt].gameObject.SetActive(false);
                    }
            } else if (info.State == SOLTAZOQuestGiverState.Wait) {
                SOLTAZOQuestGiverControl.Change -= OnGiverChange;
                SOLTAZOQuestGiverControl.Change += OnGiverChange;
                // Remaining cooldown in ticks is the delay minus the time elapsed since
                // BeginTimeDelay. A 600 s delay begun 400 s ago leaves 200 s, which is
                // 2,000,000,000 ticks.
                long deltaSecond = TimeSpan.FromSeconds(info.SecondsDelay).Ticks - (DateTime.UtcNow.Ticks - info.BeginTimeDelay.Ticks);
                // If the cooldown is already over, no timer starts and TimerWait keeps its earlier
                // text.
                if (deltaSecond > 0) {
                    TimeSpan ts = new TimeSpan(deltaSecond);
                    OnChangeTime(ts);
                    SOLTAZOTimeController.I.ActivateTimer(ts, true);
                    SOLTAZOTimeController.I.TimedEvent += OnChangeTime;
                    SOLTAZOTimeController.I.TimerEnd += OnTimerEnd;
                }
                SOLTAZOMissionInfo mInfo = info.MissionInfo;
                MissionIcon2.sprite = IconsData.GetSpriteIconFormID((int)mInfo.icon);
                if (!PanelNotAvailable.activeSelf)
                    PanelNotAvailable.SetActive(true);
                if (PanelAvailable.activeSelf)
                    PanelAvailable.SetActive(false);
            }
        }

        void OnTimerEnd() {
            SOLTAZOTimeController.I.TimedEvent -= OnChangeTime;
            SOLTAZOTimeController.I.TimerEnd -= OnTimerEnd;
            TimerWait.text = SOLTAZOTimeController.TimeToString(TimeSpan.Zero);
        }
        void OnChangeTime(TimeSpan ts) {
            TimerWait.text = SOLTAZOTimeController.TimeToString(ts);
        }
        // Only a change of the giver the panel shows runs Show again.
        void OnGiverChange(SOLTAZOQuestGiverInfo info) {
            var shown = default(SOLTAZOQuestGiverInfo);
            if (SOLTAZOQuestGiverControl.GetCurrentQuestGiverInfo(ref shown) && shown.ID == info.ID)
                Show(info);
        }
        /// <summary>
        /// The timer exists only in the Wait case, so the unavailable panel being active decides
        /// whether to stop it. The Change subscription can outlive that panel, so it is always removed.
        /// </summary>
        public void Hide() {
            if (PanelNotAvailable.activeSelf) {
                SOLTAZOTimeController.I.DeactivateTimer();
            }
            SOLTAZOQuestGiverControl.Change -= OnGiverChange;
            if (PanelSOLTAZOQuestGiverUI.activeSelf)
                PanelSOLTAZOQuestGiverUI.SetActive(false);
            Active(false);
        }
		void Awake() {
			// Sets the single instance that Can checks and that SOLTAZOQuestGiverControl
			// subscribes to.
			I = this;
		}
		[DoNotRename]
		public void AcceptMission() {
			SOLTAZOQuestGiverControl.AcceptMission();
			Hide();
		}
		[DoNotRename]
		public void CancelMission() {
			SOLTAZOQuestGiverControl.CancelMission();
			Hide();
		}
    }
}
