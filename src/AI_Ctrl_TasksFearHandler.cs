/*
 * Runs the fear state for one NPC: it owns the fear score (points) and the scenario runner
 * (tasks), starts a scenario by number, and watches the distance to the danger every frame so it
 * can end the fear once the NPC is far enough. InitModule wires both parts to this handler and
 * must precede DefaultModule, which restarts the per-frame distance coroutine and resets the task
 * fields, the danger and both parts. The task manager calls SetTask with a scenario number;
 * ExitFear undoes a scenario or, for Null, the whole state.
 */
using UnityEngine;

public class AI_Ctrl_TasksFearHandler
{
    // Components
    public Transform dangerTF;
    public NPC_HumanAI_Controller ctrl;

    // Base space
    Coroutine updCor;
    AI_NPC_States stateIT = AI_NPC_States.FearState;
    
    // Zones
    AI_NPC_FearZones npc_AI_DistanceZones;
    float targetDist;
    int npc_ai_currentZone;
    int npc_ai_newZone;
    /// <summary>
    /// Compared against a squared distance, so the boundary lies at about 52.9 units (52.9 squared
    /// is about 2800).
    /// </summary>
    const float npc_ai_ZoneDanger = 2800f;

    // Fear Points
    public AI_Ctrl_FearPoints points = new AI_Ctrl_FearPoints();

    // Tasks
    public AI_Ctrl_TasksFear tasks = new AI_Ctrl_TasksFear();

    #region Init
    public void InitModule(NPC_HumanAI_Controller setController)
    {
        ctrl = setController;
        points.InitModule(this);
        tasks.InitTaskModule(this);
    }
    public void DefaultModule()
    {
        if (updCor != null) ctrl.StopCoroutine(updCor);
        updCor = ctrl.StartCoroutine(UpdTask());
        ctrl.currFearTask = AI_NPC_FearScenario.Null;
        ctrl.nextFearTask = AI_NPC_FearScenario.Null;
        npc_AI_DistanceZones = AI_NPC_FearZones.DangerZone;

        dangerTF = null;
        points.DefaultModule();
        tasks.DefaultModule();
    }
    #endregion

    #region Set / Exit Task
    public void SetTask(int taskName, bool force)
    {
        // nextFearTask is set even when the scenario is then rejected; unknown scenarios are
        // logged and ignored.
        ctrl.nextFearTask = (AI_NPC_FearScenario)taskName;
        if (!ctrl.dict_FearTasks.ContainsKey(ctrl.nextFearTask))
        {
            UnityEngine.Debug.Log("Словарь не содержит этого");
            return;
        }
        ctrl.setFearTask = (AI_NPC_FearScenario)taskName;
        // Restarting the coroutine keeps a single distance loop running.
        if (updCor != null) ctrl.StopCoroutine(updCor);
        updCor = ctrl.StartCoroutine(UpdTask());
        switch (ctrl.setFearTask)
        {
            case AI_NPC_FearScenario.ScenarioFearAndLineRun:
                tasks.LineMoveRunaway(ctrl.setFearTask);
                break;
            case AI_NPC_FearScenario.ScenarioFearAndNotLineRun:
                tasks.PanicRun(ctrl.setFearTask);
                break;
            case AI_NPC_FearScenario.ScenarioFearStopAndScream:
                tasks.StopAndScream(ctrl.setFearTask);
                break;
            case AI_NPC_FearScenario.ScenarioRandomFear:
                tasks.GetRandomFear();
                break;
            case AI_NPC_FearScenario.Null:
                break;
        }
    }

    /// <summary>
    /// Only line runaway has a coroutine to stop; Null performs the full state reset. currFearTask
    /// is cleared in every case.
    /// </summary>
    public void ExitFear(int taskName, AI_NPC_ExitOrderTypo exitType)
    {
        switch ((AI_NPC_FearScenario)taskName)
        {
            case AI_NPC_FearScenario.Null:
                ExitState(exitType);
                break;
            case AI_NPC_FearScenario.ScenarioFearAndLineRun:
                tasks.LineMoveRunaway_EXIT();
                break;
            case AI_NPC_FearScenario.ScenarioFearAndNotLineRun:
                break;
            case AI_NPC_FearScenario.ScenarioFearStopAndScream:
                break;
            case AI_NPC_FearScenario.ScenarioRandomFear:
                break;
        }
        ctrl.currFearTask = AI_NPC_FearScenario.Null;
    }

    void ExitState(AI_NPC_ExitOrderTypo exitType)
    {
        // Restores linear movement and the walk animation, then DefaultModule clears the danger
        // and restarts the distance loop.
        ctrl.character.MoveControl.Input.SetTypeMove(CharacterMoveType.Linear);
        ctrl.CrossFade(CharAnimHashes.MoveStates[0, 1], 0.5f, 0, 0.0f);
        DefaultModule();
    }
    #endregion

    /// <summary>
    /// TASKS METHODS
    /// </summary>

    #region UPD
    System.Collections.IEnumerator UpdTask()
    {
        while (true)
        {
            yield return null;
            NPC_GetDistance();
        }
    }

    void NPC_GetDistance()
    {
        // With no danger set, the current player object is used.
        if (dangerTF == null)
            dangerTF = Player.CurrentObjectPlayerControl;

        Vector3 pos = dangerTF.position;
        float targetX = pos.x;
        float targetY = pos.y;
        float targetZ = pos.z;
        Vector3 npcPos = ctrl.CharTF.position;
        // Squared distance avoids a square root: 60 units gives 3600, which is at least 2800
        // (safe); 50 units gives 2500 (danger).
        targetDist = (npcPos.x - targetX) * (npcPos.x - targetX)
            + (npcPos.y - targetY) * (npcPos.y - targetY)
            + (npcPos.z - targetZ) * (npcPos.z - targetZ);

        if (targetDist < npc_ai_ZoneDanger) { npc_AI_DistanceZones = AI_NPC_FearZones.DangerZone; npc_ai_newZone = 0; }
        if (targetDist >= npc_ai_ZoneDanger) { npc_AI_DistanceZones = AI_NPC_FearZones.SafeZone; npc_ai_newZone = 1; }

        // Acts only on a zone change, so staying safe does not exit every frame.
        // npc_ai_currentZone starts at 0 (danger) and DefaultModule does not reset it; entering
        // the safe zone exits fear with ExitToRelevant.
        if (npc_ai_newZone != npc_ai_currentZone)
        {
            npc_ai_currentZone = npc_ai_newZone;
            if (npc_AI_DistanceZones == AI_NPC_FearZones.SafeZone) 
                ctrl.taskManager.TM_ExitProcess(stateIT, 0, AI_NPC_ExitOrderTypo.ExitToRelevant);
        }
    }
    #endregion UPD
}
