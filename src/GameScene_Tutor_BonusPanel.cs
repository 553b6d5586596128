/*
 * Shows the bonus-panel tutorial when a timer of 1 set in Init fires; pressing its button records
 * the click, sends an analytics message and opens the bonus panel. Each frame, the current
 * waypoint, if any, is checked with a null argument.
 */
using PrilaVan;
using UnityEngine;

public class GameScene_Tutor_BonusPanel : IMission {
    private enum EventType {
        Start, //not use
        Click,
        End
    }

    private const string ID = "<Tutor><BonusPanel>";
    private bool m_Click = false;

    private void Start() {
        Init();
        StartMission();
    }

    private void SendEvent(string msg) {
        // The message is the ID with the text appended in angle brackets, as in
        // "<Tutor><BonusPanel><text>".
        UserAnalytics.PushMessageSent(ID + "<" + msg + ">");
    }

    private void CallEvent(EventType _event) {
        switch (_event) {
            case EventType.Start:
                break;
            case EventType.Click:
                SendEvent("Открыл бонусную панель");
                break;
            case EventType.End:
                break;
        }
    }

    private void Init() {
        OnCompleteMission += OnMissionEnd;
        TimerController.StaticAddTimer(1, ShowTutor, false);
    }

    private void ShowTutor() {
        MonoSingleton<TutorialController>.I.ShowTutorial(TutorialController.TUTOR_BONUS_PANEL, OnClickCallback);
    }

    private void OnMissionEnd(bool state) {
    }

    private void OnClickCallback() {
        // The flag is set before the panel opens and is never cleared, so IsClick stays true from
        // then on.
        m_Click = true;
        CallEvent(EventType.Click);
        MonoSingleton<BonusPanelController>.I.OpenPanel();
    }

    public bool IsClick() {
        return m_Click;
    }

    private void Update() {
        SimpleWaypoint waypoint = GetCurrentTarget();
        if (waypoint != null)
            waypoint.Check(null);
    }
}
