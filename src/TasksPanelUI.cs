/*
 * Shows the current mission task when enabled. If SOLTAZOMissionControl returns task info,
 * MissionTaskPanel shows it; otherwise the panel is hidden and the NotAvailableMission object is
 * shown. The restart and skip buttons raise the static LockZone event before handing off to the
 * mission control.
 */
using SOLTAZO;
using UnityEngine;
using UnityEngine.Events;

public class TasksPanelUI : MonoBehaviour
{
	public MissionTaskPanel MissionTaskPanel;

    [SerializeField]
    private GameObject NotAvailableMission;

    public static event UnityAction LockZone;
    public static bool lockZone;

    public System.Action<bool> NotAvailableMissionActiveUI;

    private void Awake()
    {
        // Passes this instance to the task panel before this component's first OnEnable.
        MissionTaskPanel.Init(this);
    }

    private void CallEventActiveUI(bool state)
    {
        if (NotAvailableMissionActiveUI != null)
        {
            NotAvailableMissionActiveUI(state);
        }
    }

    public bool CheckIsTask
    {
        get
        {
            return SOLTAZOMissionControl.CheckIsTask;
        }
    }

    private void OnEnable()
    {
        var missionTaskInfo = new MissionTaskInfo();
		if (SOLTAZOMissionControl.GetTaskInfo(ref missionTaskInfo))
		{
			MissionTaskPanel.Show(missionTaskInfo);
            DeactiveAvailableMission(false);
		}
		else
		{
			MissionTaskPanel.Hide();            
            DeactiveAvailableMission(true);
        }          
    }

    /// <summary>
    /// True means no task. The object is toggled only when its state changes, but
    /// NotAvailableMissionActiveUI fires on every call.
    /// </summary>
    private void DeactiveAvailableMission(bool state)
    {
        if (NotAvailableMission.activeSelf != state)
        {
            NotAvailableMission.SetActive(state);
        }

        CallEventActiveUI(state);
    }

    [Obfuscator.Attribute.DoNotRename]
    public void ClickRestartButton()
    {

        if (LockZone != null)
        {
            LockZone();
        }

        SOLTAZOMissionControl.RestartMission();
        
    }

    [Obfuscator.Attribute.DoNotRename]
    public void ClickSkipButton()
    {
        // Shows the unavailable state before the panel is hidden and the mission cancelled.
        DeactiveAvailableMission(true);       

        if (LockZone != null) {            

            LockZone();

        }
               
        MissionTaskPanel.Hide();
        SOLTAZOMissionControl.CancelMission();
    }
}
