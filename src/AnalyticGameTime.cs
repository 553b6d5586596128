/*
 * Sends game-time analytics. When a period reported by a ComponentPeriods ends, a GAME_TIME_END
 * message is sent, and optionally a GAME_TIME text is stored for other code to read. A one-time
 * manual-session message is sent once the internet becomes reachable. OnAwake starts the session
 * check and then subscribes to period ends; static flags limit the period subscription to the
 * first instance and each session message to one send per run.
 */
using GameAnalytic;
using System.Collections;
using UnityEngine;

public class AnalyticGameTime : MonoSingleton<AnalyticGameTime> {

    [SerializeField]
    ComponentPeriods m_PeriodsControl;

    static string m_CurMessage = string.Empty;

    [SerializeField]
    bool m_UseCurrentMessage = true;

    const string GAME_TIME = "GAME_TIME ";
    const string GAME_TIME_END = "GAME_TIME_END ";

    /// <summary>
    /// Static, so only the first instance in a run subscribes to period ends.
    /// </summary>
    static bool m_IsInit;
    void InitPeriods() {
        if (m_IsInit) {
            DestroyIfLast();
            return;
        }

        m_IsInit = true;

        if(transform.parent == null)
        DontDestroyOnLoad(gameObject);

        DestroyIfLast();

        if (m_PeriodsControl) {
            m_PeriodsControl.EndPeriod += OnEndPeriod;
        }
    }


    void DestroyIfLast() {
    }

    void SetCurrent() {
    }

    /// <summary>
    /// Example: if the period string is P, the stored text is "GAME_TIME P" and the event sent is
    /// "&lt;GAME_TIME_END P&gt;".
    /// </summary>
    void OnEndPeriod(MonoBehaviour mono, ComponentPeriods.Args args) {
        if (m_UseCurrentMessage) {
            m_CurMessage = GAME_TIME + args.GetPeriodString(true);
        }



        EventSendMessage(args.GetPeriodString(true));
    }


    void EventSendMessage(string msg) {
        msg = "<" + GAME_TIME_END + msg + ">";
        UserAnalytics.PushMessageSent(msg);
    }

    protected override void OnAwake() {
        if(transform.root == null)
            DontDestroyOnLoad(gameObject);

        InitManualSession();
        InitPeriods();
        SetCurrent();
    }

    void Update() {
    }


    #region Messages

    /// <summary>
    /// Returns an empty string until the first period ends while m_UseCurrentMessage is on.
    /// </summary>
    public static string GetCurrentPeriodMessage() {
        return m_CurMessage;
    }

    #endregion


    #region Messages-ManualSession(AutoEvent)

    [SerializeField]
    float TimeBetweenCheck = 1f;
    [SerializeField]
    bool ManualSession = true;
    [SerializeField]
    float TimeEarlySession = 10f;


    /// <summary>
    /// Static flags, so each message is sent at most once per run, whichever instance does the
    /// check.
    /// </summary>
    static bool session, earlySession;

    static bool m_IsManualSession;

    void InitManualSession() {
        if (ManualSession && !m_IsManualSession) {
            StartCoroutine(CheckForManualSession());
        }
    }

    /// <summary>
    /// Any reachability other than NotReachable counts as online. The state argument says whether
    /// this happened inside the early window.
    /// </summary>
    bool Check(bool state) {
        var res = Application.internetReachability;
        if (res != NetworkReachability.NotReachable) {
            SendMessageSession();
            SendEarlyMessageSession(state);
            m_IsManualSession = true;
            return true;
        }
        return false;
    }
    /// <summary>
    /// With the defaults of 10 and 1 seconds, about ten checks run inside the early window, each
    /// followed by a wait measured in unscaled time so a paused game still advances. After that the
    /// loop checks once per second until the device is online and then reports a later session.
    /// </summary>
    IEnumerator CheckForManualSession() {

        float timer = TimeEarlySession;
        float _timeBetween = 0;
        while (timer > 0) {

            if (Check(true))
                yield break;

            _timeBetween = 0;
            while (_timeBetween < TimeBetweenCheck) {
                _timeBetween += Time.unscaledDeltaTime;
                yield return null;
            }
            timer -= _timeBetween;
        }

        while (true) {
            if (Check(false))
                yield break;

            _timeBetween = TimeBetweenCheck;
            while (_timeBetween > 0) {
                _timeBetween -= Time.unscaledDeltaTime;
                yield return null;
            }
        }
    }

    void SendMessageSession() {
        if (!session) {
            session = true;
            string msg = "MANUAL_SESSION";
            UserAnalytics.PushMessageSent(msg);
        }
    }
    void SendEarlyMessageSession(bool early) {
        if (!earlySession) {
            earlySession = true;
            string msg = early ? "MANUAL_SESSION_EARLY" : "MANUAL_SESSION_LATER";
            UserAnalytics.PushMessageSent(msg);
        }
    }

    #endregion
}
