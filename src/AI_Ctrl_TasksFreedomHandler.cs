/*
 * Drives the freedom state for one NPC. After InitModule ties it to a controller and initialises
 * the tasks object, SetTask and DefaultModule restart a per-frame UpdTask coroutine on the
 * controller. Each frame, NPC_GetDistance measures the squared distance to the freedom target,
 * falling back to the player's object, and classifies it as personal or free space. Only a change
 * of zone is forwarded to tasks.FreedomZoneChanged. SetTask also dispatches the requested scenario
 * to the tasks object. ExitFreedom clears the current scenario and resets the whole module only
 * for Null.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Класс обработки в цикле Свобод
/// </summary>
public class AI_Ctrl_TasksFreedomHandler
{
    public Transform freedomTargetTF;
    public NPC_HumanAI_Controller ctrl;
    private Coroutine updCor;
    private AI_NPC_FreedomZones npc_AI_DistanceZones;
    private float targetDist;
    /// <summary>
    /// Integer zone last reported to the tasks object; DefaultModule does not reset it, so after a
    /// reset the same zone does not fire again.
    /// </summary>
    private int npc_ai_currentZone;
    private int npc_ai_newZone;

    //Constants
    private const float npc_ai_zone_PersonalSpace = 17.0f;

    //fields
    public AI_Ctrl_TasksFreedom tasks = new AI_Ctrl_TasksFreedom();
    private AI_NPC_States stateIT = AI_NPC_States.FreedomState;

    public void InitModule(NPC_HumanAI_Controller setController)
    {
        ctrl = setController;
        tasks.InitTaskModule(this);
    }

    public void DefaultModule()
    {
        if (updCor != null) ctrl.StopCoroutine(updCor);
        // The loop is started only while the controller is active and enabled, because Unity
        // cannot start coroutines on an inactive object.
        if (ctrl.isActiveAndEnabled) updCor = ctrl.StartCoroutine(UpdTask());
        ctrl.currFreedomTask = AI_NPC_FreedomScenario.Null;
        ctrl.nextFreedomTask = AI_NPC_FreedomScenario.Null;
        npc_AI_DistanceZones = AI_NPC_FreedomZones.FreeSpace;
        freedomTargetTF = null;
        tasks.DefaultModule();
    }

    public void SetTask(int taskName, bool force)
    {
        ctrl.nextFreedomTask = (AI_NPC_FreedomScenario)taskName;
        // An unknown id is logged and ignored, though nextFreedomTask already holds it.
        if (!ctrl.dict_FreedomTasks.ContainsKey(ctrl.nextFreedomTask)) { Debug.Log("Словарь не содержит этого"); return; }
        ctrl.setFreedomTask = (AI_NPC_FreedomScenario)taskName;
        // The distance loop is restarted on every accepted task change, so only one UpdTask runs
        // per handler.
        if (updCor != null) ctrl.StopCoroutine(updCor);
        if (ctrl.isActiveAndEnabled) updCor = ctrl.StartCoroutine(UpdTask());
        switch (ctrl.setFreedomTask)
        {
            case AI_NPC_FreedomScenario.ScenarioWalkOnCity: tasks.LineWalking(ctrl.setFreedomTask); break;
            case AI_NPC_FreedomScenario.ScenarioLookAtTF: tasks.LookAtIt(ctrl.setFreedomTask); break;
            case AI_NPC_FreedomScenario.ScenarioStopAndAfterSay: tasks.StopAndAfterSay(ctrl.setFreedomTask); break;
            case AI_NPC_FreedomScenario.ScenarioPushWithTarget: tasks.PushWithTarget(ctrl.setFreedomTask); break;
            case AI_NPC_FreedomScenario.ScenarioSaySomething: tasks.SaySomething(); break;
            case AI_NPC_FreedomScenario.ScenarioDefaulTask: tasks.DefaultTask(ctrl.setFreedomTask); break;
            case AI_NPC_FreedomScenario.ScenarioIdle: tasks.Idle(ctrl.setFreedomTask); break;
            case AI_NPC_FreedomScenario.Null: break;
        }
    }

    public void ExitFreedom(int taskName, AI_NPC_ExitOrderTypo exitType)
    {
        switch ((AI_NPC_FreedomScenario)taskName)
        {
            case AI_NPC_FreedomScenario.Null:
                ExitState(exitType);
                break;
            case AI_NPC_FreedomScenario.ScenarioWalkOnCity:
                break;
            case AI_NPC_FreedomScenario.ScenarioPushWithTarget:
                break;
            case AI_NPC_FreedomScenario.ScenarioLookAtTF:
                break;
        }

        // Every id clears currFreedomTask; only Null also resets the module.
        ctrl.currFreedomTask = AI_NPC_FreedomScenario.Null;
    }   

    private void ExitState(AI_NPC_ExitOrderTypo exitType)
    {
        // Setting IK to Nothing before the reset makes a running LookIKChecking loop end on its
        // next frame.
        ctrl.npc_AI_IKSettings = AI_NPC_IK_Settings.Nothing;
        DefaultModule();
    }

    //cycle
    private IEnumerator UpdTask()
    {
        //вызываем зацикленные методы
        while (true)
        {
            yield return null;
            NPC_GetDistance();
        }
    }

    private void NPC_GetDistance()
    {
        if (freedomTargetTF == null)
        { freedomTargetTF = Player.CurrentObjectPlayerControl; }
        float x, y, z;
        x = freedomTargetTF.position.x;
        y = freedomTargetTF.position.y;
        z = freedomTargetTF.position.z;
        // This is the squared distance, so no square root is taken and the 17.0 threshold is in
        // squared units, a radius of about 4.12. An offset of (3,0,3) gives 18, which is
        // FreeSpace; (2,0,3) gives 13, which is PersonalSpace.
        targetDist = ((ctrl.CharTF.position.x - x) * (ctrl.CharTF.position.x - x))
                    + ((ctrl.CharTF.position.y - y) * (ctrl.CharTF.position.y - y))
                    + ((ctrl.CharTF.position.z - z) * (ctrl.CharTF.position.z - z));
        if (targetDist >= npc_ai_zone_PersonalSpace)
        {
            npc_AI_DistanceZones = AI_NPC_FreedomZones.FreeSpace;
            npc_ai_newZone = ((int)AI_NPC_FreedomZones.FreeSpace);
        }
        if (targetDist < npc_ai_zone_PersonalSpace)
        {
            npc_AI_DistanceZones = AI_NPC_FreedomZones.PersonalSpace;
            npc_ai_newZone = ((int)AI_NPC_FreedomZones.PersonalSpace);
        }
        // Only transitions reach the tasks object; staying in the same zone calls nothing.
        if (npc_ai_newZone != npc_ai_currentZone)
        {
            npc_ai_currentZone = npc_ai_newZone;
            AI_NPC_FreedomZones newZ = (AI_NPC_FreedomZones)npc_ai_newZone;
            tasks.FreedomZoneChanged(newZ);
        }
    }


}
