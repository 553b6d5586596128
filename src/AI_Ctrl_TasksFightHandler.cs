/*
 * Runs the fighting state for one NPC: it holds the aggression score, the fight scenario runner
 * and the fight controller, and tracks the squared distance to the target every frame. The
 * constructor wires all three parts to this handler; DefaultModule then restarts the distance
 * coroutine and resets the task fields, points, tasks and target. SetTask starts a scenario by
 * number for the task manager, and ExitFight with Null tears down the whole state. The target is
 * kept behind a private wrapper that resolves any set target to the current player object.
 */
using UnityEngine;

public class AI_Ctrl_TasksFightHandler
{
    // Components
    public NPC_HumanAI_Controller ctrl;
    public AI_Ctrl_AgroPoints points;
    private ITargetable iTarg = new ITargetable{};
    // Base space
    public Coroutine updCor;
    AI_NPC_States stateIT = AI_NPC_States.FightingState;

    // Tasks
    public AI_Ctrl_TasksFight tasks = new AI_Ctrl_TasksFight();
    public NPC_AI_FightController fightCtrl = new NPC_AI_FightController();

    // Exit control
    public float targetDist;

    /// <summary>
    /// Every target read and write goes through iTarg, so it follows ITargetable's rules.
    /// </summary>
    public Transform targetTF { get { return iTarg.Target; } set { iTarg.Target = value; } }

    public AI_Ctrl_TasksFightHandler(NPC_HumanAI_Controller setController)
    {
        ctrl = setController;
        tasks.InitTaskModule(this);
        // AI_Ctrl_AgroPoints only stores this handler in its constructor; its limits are set later
        // in DefaultModule.
        points = new AI_Ctrl_AgroPoints(this);
        fightCtrl.InitModule(this);
    }

    #region Init
    public void DefaultModule()
    {
        if (updCor != null) ctrl.StopCoroutine(updCor);
        updCor = ctrl.StartCoroutine(UpdTask());

        ctrl.currFightTask = AI_NPC_FightScenario.Null;
        ctrl.setFightTask = AI_NPC_FightScenario.Null;
        ctrl.nextFightTask = AI_NPC_FightScenario.Null;
        points.DefaultModule();
        tasks.DefaultModule();
        targetTF = null;
    }
    #endregion Init

    #region Set / Exit Task
    public void SetTask(int taskName, bool force)
    {
        ctrl.nextFightTask = (AI_NPC_FightScenario)taskName;
        // Unknown scenarios are ignored silently, though nextFightTask has already been set.
        if (!ctrl.dict_FightTasks.ContainsKey(ctrl.nextFightTask))
            return;
           
        ctrl.setFightTask = (AI_NPC_FightScenario)taskName;
        if (updCor != null)
            ctrl.StopCoroutine(updCor);
        updCor = ctrl.StartCoroutine(UpdTask());
        switch (ctrl.setFightTask)
        {
            case AI_NPC_FightScenario.ScenarioFight:
                tasks.Fight(ctrl.setFightTask);
                break;
            case AI_NPC_FightScenario.Null:
                break;
        }
    }

    public void ExitFight (int taskName, AI_NPC_ExitOrderTypo exitType)
    {
        AI_NPC_FightScenario exit = (AI_NPC_FightScenario)taskName;
        switch (exit)
        {
            case AI_NPC_FightScenario.Null:
                ExitState(exitType);
                break;
            case AI_NPC_FightScenario.ScenarioFight:
                break;
        }
        // Null is skipped because ExitState, through DefaultModule, has already cleared it.
        if (exit != AI_NPC_FightScenario.Null) ctrl.currFightTask = AI_NPC_FightScenario.Null;
    }

    /// <summary>
    /// Ends the fight controller, idles the walker and sends it toward the nearest lane, then fully
    /// resets the handler.
    /// </summary>
    void ExitState(AI_NPC_ExitOrderTypo exitTypo)
    {
        fightCtrl.ExitFight();
        tasks.walker.IgnoreWalking = false;
        tasks.walker.AI.TypeMove = TypeLinearMove.Idle;
        tasks.walker.MoveNearLane();

        DefaultModule();
    }
    #endregion Set / Exit Task

    /// <summary>
    /// TASKS METHODS
    /// </summary>

    #region UpdateSpace
    /// <summary>
    /// UPD
    /// </summary>
    public System.Collections.IEnumerator UpdTask()
    {
        while (true)
        {
            yield return null;
            NPC_GetDistance();
        }
    }

    void NPC_GetDistance()
    {
        Transform target = targetTF;
        // A missing or inactive target exits the fight with ExitToRelevant; this check runs every
        // frame while the coroutine lives.
        if (target == null || !target.gameObject.activeSelf)
        {
            ctrl.taskManager.TM_ExitProcess(AI_NPC_States.FightingState, 0, AI_NPC_ExitOrderTypo.ExitToRelevant);
            return;
        }

        Vector3 pos = target.position;
        float targetX = pos.x;
        float targetY = pos.y;
        float targetZ = pos.z;
        Vector3 npcPos = ctrl.CharTF.position;
        // Squared distance: a target 3 units away gives 9, so any comparison against it must use
        // squared values.
        targetDist = (npcPos.x - targetX) * (npcPos.x - targetX)
            + (npcPos.y - targetY) * (npcPos.y - targetY)
            + (npcPos.z - targetZ) * (npcPos.z - targetZ);
    }
    #endregion UPD

    /// <summary>
    /// targ only records whether a target has been set.
    /// </summary>
    private class ITargetable
    {
        private Transform targ;

        public Transform Target
        {
            get 
            {
                // Unity's overloaded == treats a destroyed object as null, so a destroyed target
                // reads as null; otherwise the current player object is returned, not the stored
                // transform.
                if (targ == null)
                    return null;
                else
                    return Player.CurrentObjectPlayerControl;
            }
            set 
            {
              // Any non-null value is replaced by the current player object.
              if(value == null)
                    targ = null;
              else
                  targ = Player.CurrentObjectPlayerControl;
            }
        }
    }
}
