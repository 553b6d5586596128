/*
 * Runs missions one after another in the order of m_MissionPaths. CheckState picks the first entry
 * without a completion key in PlayerPrefs, and CreateMISSION loads that entry's prefab from
 * Resources and subscribes to its spawner's MissionChange. OnChangeMission routes the result. A
 * completion writes the key, raises CompleteMission, saves and calls CheckState again, which moves
 * to the next entry. A failure writes no key, so the same entry is started again. While a mission
 * is running or BlockStartMission is set, CheckState re-polls itself every second through
 * TimerController. m_HaveMission, currentMission and waitTimeAfterBeginMission carry the state
 * shared between these steps.
 */
using PrilaVan;
using System.Collections;
using UnityEngine;

public class MiniKostilMissionController : MonoSingleton<MiniKostilMissionController>
{
    /// <summary>
    /// While true, CheckState does not start anything and retries once per second until it is
    /// cleared.
    /// </summary>
    public static bool BlockStartMission;
    private bool waitTimeAfterBeginMission;

    public bool WaitTimeAfterBeginMission
    {
        get { return waitTimeAfterBeginMission; }
        set { waitTimeAfterBeginMission = value; }
    }

    /// <summary>
    /// True when no mission is running, or while the post-start timer from TimeAfterBeginMission is
    /// still pending.
    /// </summary>
    private bool CanAd
    {
        get { return !m_HaveMission || waitTimeAfterBeginMission; }
    }

    [SerializeField]
    private bool m_MissionLog = true;

    /// <summary>
    /// Delay in seconds after a mission starts before waitTimeAfterBeginMission is cleared; zero or
    /// the default -1 clears it at once.
    /// </summary>
    [SerializeField]
    private float m_TimerAfterMission = -1;

    /// <summary>
    /// When on, entries with Skip set count as complete in CheckCompleteMission even without a
    /// stored key.
    /// </summary>
    [SerializeField]
    private bool SkipMissions;

    [SerializeField]
    private AudioClip m_AudioClip;

    [SerializeField]
    private Node[] m_MissionPaths;

    /// <summary>
    /// Groups of inner ids, each mapped to one common ID; GetCommonIDByIndex searches them.
    /// </summary>
    [SerializeField]
    private Node2[] m_InnerIDs;

    [SerializeField]
    private Node3[] m_MissionsInfo;

    /// <summary>
    /// Each of these static events is set to null in Destroy, so subscribers must re-subscribe
    /// whenever a new controller instance is used.
    /// </summary>
    public static event System.Action<string> CompleteMission;

    public static event System.Action<string> FailMission;

    public static event System.Action<string> Restart;

    public static event System.Action<string> StartMission;

    [System.Serializable]
    private class Node3 : Node4
    {
        public Node4[] m_Parts;
    }

    [System.Serializable]
    private class Node4
    {
        public string DisplayName;
        public string ID;

        [TextArea]
        public string Description;

        public string Path;
        public bool Skip;
    }

    [System.Serializable]
    private class Node
    {
        public string DisplayID;
        public string ID;
        public string Path;
        public bool Skip;
    }

    [System.Serializable]
    private class Node2
    {
        public string ID;
        public string[] InnerIDs;
    }

    private bool m_HaveMission;

    private string currentMission;

    private bool fullMissionComplete;

    public bool HaveMission
    {
        get
        {
            return m_HaveMission;
        }

        set
        {
            m_HaveMission = value;
        }
    }

    public static string Static_GetCommonIDByIndex(string index)
    {
        if (Can)
            return m_I.GetCommonIDByIndex(index);
        else
            return string.Empty;
    }

    public static string Static_GetDisplayIDByIndex(string index)
    {
        if (Can)
            return m_I.GetDisplayIDByIndex(index);
        else
            return string.Empty;
    }

    /// <summary>
    /// Linear search through every group: for example, groups {ID "A", InnerIDs ["1","2"]} and
    /// index "2" give "A". The first match wins, and no match gives an empty string.
    /// </summary>
    private string GetCommonIDByIndex(string index)
    {
        for (int i = 0; i < m_InnerIDs.Length; i++)
        {
            string[] innerIds = m_InnerIDs[i].InnerIDs;
            for (int l = 0; l < innerIds.Length; l++)
            {
                if (innerIds[l] == index)
                {
                    return m_InnerIDs[i].ID;
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns the DisplayID of the first path whose ID equals index, or an empty string.
    /// </summary>
    private string GetDisplayIDByIndex(string index)
    {
        for (int i = 0; i < m_MissionPaths.Length; i++)
        {
            if (index == m_MissionPaths[i].ID)
            {
                return m_MissionPaths[i].DisplayID;
            }
        }
        return string.Empty;
    }

    private Coroutine m_CorAfterMis;

    public bool IsFullMissionsComplete
    {
        get
        {
            return fullMissionComplete;
        }
    }

    private void Reward(string id)
    {
    }

    private void StopSaveData(bool state)
    {
    }

    /// <summary>
    /// Marks a mission as done: it sets the post-start flag, clears wrecked vehicles, drops
    /// m_HaveMission and stores the completion key that CheckCompleteMission later reads.
    /// fullMissionComplete becomes true only when id is the ID of the last path, or when there are
    /// no paths. Completing any other id sets it back to false.
    /// </summary>
    private void InnerComplete(string id)
    {
        waitTimeAfterBeginMission = true;
        ActivationAllAfterMission();
        m_HaveMission = false;
        PlayerPrefs.SetString("COMPLETE_MISSION" + id, "1");
        Reward(id);
        if (m_MissionPaths.Length <= 0)
        {
            fullMissionComplete = true;
        }
        else
        {
            fullMissionComplete = id == m_MissionPaths[m_MissionPaths.Length - 1].ID;
        }
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    private bool OnBlockShowAnyAD()
    {
        return CanAd;
    }

    /// <summary>
    /// Runs InnerComplete for each path flagged Skip, so their keys are written. The resulting
    /// fullMissionComplete depends on the last skipped id.
    /// </summary>
    private void InitSkipMissions()
    {
        for (int i = 0; i < m_MissionPaths.Length; i++)
        {
            if (m_MissionPaths[i].Skip)
            {
                InnerComplete(m_MissionPaths[i].ID);
            }
        }
    }

    /// <summary>
    /// Runs as a coroutine. The black screen is shown, then one frame passes before CheckState and
    /// one more before the screen is hidden, so the first mission spawns behind it.
    /// </summary>
    private IEnumerator Start()
    {
        ControllerFocusApplication.ChangeFocus += OnChangeFocus;
        BlackScreen.StaticShow(-1f, null, true);
        yield return null;
        CheckState();
        yield return null;
        BlackScreen.StaticHide(-1f, null, true);
    }

    /// <summary>
    /// Saves as soon as the application loses focus.
    /// </summary>
    private void OnChangeFocus(FocusState state, int options)
    {
        if (state == FocusState.UnFocus)
        {
            SaveDataController.SaveData();
        }
    }

    /// <summary>
    /// Static events outlive this instance, so they are cleared here together with the focus
    /// subscription.
    /// </summary>
    protected override void Destroy()
    {
        ControllerFocusApplication.ChangeFocus -= OnChangeFocus;
        Restart = null;
        FailMission = null;
        CompleteMission = null;
        StartMission = null;
    }

    private void ActivateMission(string id)
    {
    }

    /// <summary>
    /// Clears waitTimeAfterBeginMission after timer seconds of scaled time, or at once when timer
    /// is not positive.
    /// </summary>
    private IEnumerator TimeAfterBeginMission(float timer)
    {
        if (timer <= 0)
        {
            waitTimeAfterBeginMission = false;
            yield break;
        }
        yield return new WaitForSeconds(timer);
        waitTimeAfterBeginMission = false;
    }

    /// <summary>
    /// InnerComplete runs before CompleteMission fires, so listeners already see the stored key and
    /// updated flags. OnEndMission then saves and starts the next mission.
    /// </summary>
    private void COMPLETE_MISSION2(string id)
    {
        InnerComplete(id);
        if (CompleteMission != null)
        {
            CompleteMission(id);
        }
        OnEndMission(id, -1);
    }

    private void OnMissionRestart()
    {
        if (Restart != null)
        {
            Restart(currentMission);
        }
    }

    /// <summary>
    /// An End state with Complete counts as success, and any other End result counts as failure.
    /// Restart only re-raises the Restart event. Other states are ignored.
    /// </summary>
    private void OnChangeMission(MonoBehaviour mono, WholeMissionInfo info)
    {
        if (info.State == WholeState.End)
        {
            if (info.Result == WholeResult.Complete)
            {
                COMPLETE_MISSION2(info.ID);
            }
            else
            {
                OnMissionFail();
            }
        }
        else if (info.State == WholeState.Restart)
        {
            OnMissionRestart();
        }
    }

    /// <summary>
    /// If the player is not alive, this schedules itself again one second later and changes no
    /// state.
    /// </summary>
    private void CreateMISSION(Node node)
    {
        if (!Player.Info.LifeControl.Lived)
        {
            Debug.LogError(GetType() + " Если ты видишь эту надпись, ты поймал очень редкий костыль защиту");
            TimerController.StaticAddTimer(1f, delegate {
                CreateMISSION(node);
            }, true);
            return;
        }
        // Replaces any previous post-start timer so only one coroutine clears the flag.
        StopCoroutines();
        m_CorAfterMis = StartCoroutine(TimeAfterBeginMission(m_TimerAfterMission));
        // Set before spawning, so CheckState calls that arrive meanwhile keep polling instead of
        // starting a second mission.
        m_HaveMission = true;
        GameObject gameObject = Instantiate(Resources.Load(node.Path)) as GameObject;
        // The prefab may not be a GameObject, in which case the cast yields null. Only a
        // WholeMissionControllerSpawner on it routes end and restart back through OnChangeMission.
        if (gameObject != null)
        {
            WholeMissionControllerSpawner component = gameObject.GetComponent<WholeMissionControllerSpawner>();
            if (component != null)
            {
                component.SetID(node.ID);
                component.MissionChange += OnChangeMission;
            }
        }
        StopSaveData(true);
        if (StartMission != null)
        {
            StartMission(node.ID);
        }
    }

    /// <summary>
    /// No completion key is written, so the following CheckState picks this same mission again.
    /// </summary>
    private void OnMissionFail()
    {
        m_HaveMission = false;
        ActivationAllAfterMission();
        if (FailMission != null)
        {
            FailMission(currentMission);
        }
        OnEndMission(currentMission, 0);
    }

    private void StopCoroutines()
    {
        if (m_CorAfterMis != null)
        {
            StopCoroutine(m_CorAfterMis);
            m_CorAfterMis = null;
        }
    }

    private void OnEndMission(string id, int priorAd)
    {
        SaveDataController.SaveData();
        CheckState();
    }

    private void OnMissionChange(bool state)
    {
        if (!state)
        {
            OnMissionFail();
        }
    }

    /// <summary>
    /// HasKey is tested, so the stored value itself does not matter.
    /// </summary>
    private bool CheckCompleteMission(Node node)
    {
        if (SkipMissions && node.Skip)
        {
            return true;
        }
        bool hasKey = PlayerPrefs.HasKey("COMPLETE_MISSION" + node.ID);
        return hasKey;
    }

    /// <summary>
    /// currentMission is set here so that later fail and restart events carry this mission's id.
    /// </summary>
    private void InnerPlayMission(Node node)
    {
        m_HaveMission = false;
        currentMission = node.ID;
        CreateMISSION(node);
    }

    /// <summary>
    /// Scans the paths in order and starts the first incomplete one. For example, with three paths
    /// where the first two have keys, the third is started. When every path is complete,
    /// fullMissionComplete is set and wrecked vehicles are cleared.
    /// </summary>
    private void CheckState()
    {
        if (BlockStartMission || m_HaveMission)
        {
            TimerController.StaticAddTimer(1f, CheckState, true);
            return;
        }
        for (int i = 0; i < m_MissionPaths.Length; i++)
        {
            if (!CheckCompleteMission(m_MissionPaths[i]))
            {
                InnerPlayMission(m_MissionPaths[i]);
                return;
            }
        }
        fullMissionComplete = true;
        ActivationAllAfterMission();
    }

    private void ActivationAllAfterMission()
    {
        WreckedVehiclesController.Static_Clear();
    }
}
