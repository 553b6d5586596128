/*
 * Plays the mission's parts one after another as fresh clones of disabled templates, sharing
 * m_Info, the index m_Current and the live clone m_CurrentSub between its steps. Start reports
 * Begin and, when no external controller is set, starts the first part itself. Each clone's End
 * event either advances to the next part or, on failure, leads to WaitEnd, which also runs after
 * the last part succeeds. WaitEnd records the result and shows the result panel unless an
 * automatic restart follows. Without a controller it then restarts the current part or releases
 * the mission; with one, it waits for RestartMission or ReleaseMission.
 */
using System;
using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// Вся сюжетная миссия (префаб, который создаёт MiniKostilMissionController): проводит по порядку
    /// её части SubMission, сообщает о состояниях через MissionChange (Begin, Start, StartSubMission,
    /// EndSubMission, WaitEnd, Restart, End). Begin/рестарт/завершение ведёт MissionEventActions
    /// (InverseControl), а если его нет в сцене - сама миссия.
    /// Части - шаблоны: каждый запуск и рестарт играет свежую копию части.
    /// </summary>
    public class WholeMissionControllerSpawner : MonoBehaviour
    {
        [SerializeField]
        private SubMission[] m_SubMissions; //части миссии по порядку
        [SerializeField]
        private bool m_AutoRestart; //при провале перезапускать текущую часть
        [SerializeField]
        private int m_DialogMission = -1; //номер миссии в MissionsDialogs (-1 - без диалогов)
        [SerializeField]
        private int[] m_BeginDialogs; //диалог в начале каждой части (-1 - нет)
        [SerializeField]
        private bool m_MacroDialogs;
        [SerializeField]
        private string m_FailText;
        [SerializeField]
        private int m_RewardCoins;

        /// <summary>
        /// One shared object is passed with every MissionChange event, so handlers read the result
        /// and restart flag from it.
        /// </summary>
        private readonly WholeMissionInfo m_Info = new WholeMissionInfo();
        /// <summary>
        /// -1 means no part has started yet; NextSubMission increments before use, so the first
        /// part played is index 0.
        /// </summary>
        private int m_Current = -1;
        /// <summary>
        /// The running clone, not a template; null when no part is live.
        /// </summary>
        private SubMission m_CurrentSub;

        public event Action<MonoBehaviour, WholeMissionInfo> MissionChange;

        /// <summary>
        /// Внешнее управление миссией (MissionEventActions)
        /// </summary>
        public IInversionControl<WholeMissionControllerSpawner> InverseControl { get; set; }

        public void SetID(string id)
        {
            m_Info.ID = id;
        }

        private void Awake()
        {
            if (m_SubMissions == null)
            {
                m_SubMissions = new SubMission[0];
            }

            // Templates are switched off so that they never run themselves; only clones made in
            // BeginSubMission are activated. Null entries are skipped here.
            for (int i = 0; i < m_SubMissions.Length; i++)
            {
                if (m_SubMissions[i] != null)
                {
                    m_SubMissions[i].gameObject.SetActive(false);
                }
            }
        }

        private void Start()
        {
            if (MissionEventActions.Can)
            {
                MissionEventActions.I.Set(this);
            }

            m_Info.ClearResult();
            ChangeState(WholeState.Begin);

            // If nothing has set InverseControl by this point, the mission starts itself;
            // otherwise starting is left to the controller.
            if (InverseControl == null)
            {
                StartMission();
            }
        }

        private void ChangeState(WholeState state)
        {
            // The old state is kept so listeners can see the transition, for example from
            // EndSubMission to WaitEnd.
            m_Info.PrevState = m_Info.State;
            m_Info.State = state;

            if (MissionChange != null)
            {
                MissionChange(this, m_Info);
            }
        }

        public void StartMission()
        {
            ChangeState(WholeState.Start);
            m_Current = -1;
            NextSubMission();
        }

        public void RestartMission()
        {
            m_Info.ClearResult();
            m_Info.IsAutoRestart = false;
            ChangeState(WholeState.Restart);

            // A restart before any part has started replays the first part.
            if (m_Current < 0)
            {
                m_Current = 0;
            }

            // The player is teleported only when the index is in range and the part has a respawn
            // point.
            if (m_Current < m_SubMissions.Length && m_SubMissions[m_Current].MissionRespawnPoint != null)
            {
                PlayerHelper.Teleport(m_SubMissions[m_Current].MissionRespawnPoint);
            }

            BeginSubMission(m_Current);
        }

        public void ReleaseMission()
        {
            // The live clone is released before End is reported and before the object is
            // destroyed.
            ReleaseSubMission();
            ChangeState(WholeState.End);

            if (InverseControl != null)
            {
                InverseControl.Set(null);
            }

            Destroy(gameObject);
        }

        private void NextSubMission()
        {
            // With three parts, a success of part 2 makes m_Current 3, which equals Length, so the
            // mission ends as Complete.
            m_Current++;

            if (m_Current < m_SubMissions.Length)
            {
                BeginSubMission(m_Current);
            }
            else
            {
                WaitEnd(WholeResult.Complete);
            }
        }

        private void BeginSubMission(int index)
        {
            // The previous clone is released first, so at most one clone is subscribed, and a
            // restart always plays a new copy.
            ReleaseSubMission();

            SubMission template = m_SubMissions[index];
            m_CurrentSub = Instantiate(template, template.transform.parent);
            m_CurrentSub.gameObject.SetActive(true);
            // Subscribing before Begin means an End raised during Begin still reaches
            // OnEndSubMission.
            m_CurrentSub.End += OnEndSubMission;

            ChangeState(WholeState.StartSubMission);
            PlayDialog(index);
            m_CurrentSub.Begin();
        }

        private void ReleaseSubMission()
        {
            if (m_CurrentSub != null)
            {
                // Unsubscribing before Release keeps any End raised while releasing from moving
                // the mission on.
                m_CurrentSub.End -= OnEndSubMission;
                m_CurrentSub.Release();
            }

            m_CurrentSub = null;
        }

        private void OnEndSubMission(bool success)
        {
            ChangeState(WholeState.EndSubMission);

            if (success)
            {
                NextSubMission();
            }
            else
            {
                WaitEnd(WholeResult.Fail);
            }
        }

        private void WaitEnd(WholeResult result)
        {
            m_Info.Result = result;
            // Automatic restart happens only on failure with m_AutoRestart set; a Complete result
            // never restarts.
            m_Info.IsAutoRestart = result == WholeResult.Fail && m_AutoRestart;

            if (!m_Info.IsAutoRestart)
            {
                ShowResult(result);
            }

            ChangeState(WholeState.WaitEnd);

            // With a controller, the mission stays in WaitEnd until RestartMission or
            // ReleaseMission is called from outside.
            if (InverseControl == null)
            {
                if (m_Info.IsAutoRestart)
                {
                    RestartMission();
                }
                else
                {
                    ReleaseMission();
                }
            }
        }

        /// <summary>
        /// Панель итога миссии и награда за выполнение
        /// </summary>
        private void ShowResult(WholeResult result)
        {
            // The reward is paid before the canvas lookup, so it is paid even when no panel can be
            // shown.
            if (result == WholeResult.Complete && m_RewardCoins > 0 && PlayerController.Can)
            {
                PlayerController.I.ControlCurrency.Money += m_RewardCoins;
            }

            RectTransform root = GameMenu.CanvasRoot;
            if (root == null)
            {
                return;
            }

            if (result == WholeResult.Complete)
            {
                UIMissionCompletedInfo panel = root.GetComponentInChildren<UIMissionCompletedInfo>(true);
                if (panel != null)
                {
                    panel.Set(m_RewardCoins);
                }
            }
            else
            {
                UIMissionFailedInfo panel = root.GetComponentInChildren<UIMissionFailedInfo>(true);
                if (panel != null)
                {
                    panel.Set(m_FailText);
                }
            }
        }

        private void PlayDialog(int index)
        {
            // With m_BeginDialogs {2, -1}, part 0 plays dialog 2, part 1 plays none, and part 2
            // plays none because its index is out of range.
            if (m_DialogMission < 0 || m_BeginDialogs == null || index >= m_BeginDialogs.Length || m_BeginDialogs[index] < 0)
            {
                return;
            }

            MissionsDialogs.PlayDialog(m_DialogMission, m_BeginDialogs[index], null, m_MacroDialogs);
        }

        private void OnDestroy()
        {
            // Releases the live clone if the mission is destroyed while a part is running.
            ReleaseSubMission();
        }
    }
}
