/*
 * Carries out fight scenarios for one NPC on behalf of the fight handler. Fight points the handler
 * at a target, defaulting to the current player object, starts the fight controller and records
 * the scenario. DefaultModule returns the walker to plain walking with a static target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AI_Ctrl_TasksFight
{
    AI_Ctrl_TasksFightHandler handler;
    public WalkerController walker;
    bool stopCheckCar;

    public void InitTaskModule(AI_Ctrl_TasksFightHandler set)
    {
        handler = set;
        // Uses handler.ctrl.lines; the handler's constructor assigns ctrl before calling this.
        walker = handler.ctrl.lines;
    }

    public void DefaultModule()
    {
        // Stops every coroutine on the controller, including those started by other handlers.
        handler.ctrl.StopAllCoroutines();

        walker.AI.AITypeTarget = ImprovedAICharacterControl.TypeAITarget.Static;
        walker.IgnoreWalking = false;
        walker.AI.Stop();
        walker.AI.autoStopDisable = false;
        stopCheckCar = false;
    }

    /// <summary>
    /// currTask is the number TM_ResumeTask re-issues.
    /// </summary>
    public void RegisterTask(AI_NPC_FightScenario type)
    {
        handler.ctrl.currFightTask = type;
        handler.ctrl.currTask = (int)type;
    }

#region Tasks
    public void Fight(AI_NPC_FightScenario type)
    {
        Transform target = handler.targetTF;

        if (target == null)
            handler.targetTF = Player.CurrentObjectPlayerControl;

        handler.fightCtrl.LaunchFight();
        stopCheckCar = true;
        RegisterTask(type);
    }

    IEnumerator TryToStealAuto()
    {
        while (true)
        {
            yield return null;
            if (handler.targetDist <= 3.5f && !stopCheckCar)
            {
                stopCheckCar = true;
                CheckCar();
            }

            while (stopCheckCar == true)
            {
                yield return new WaitForSeconds(3f);

                stopCheckCar = false;
            }
        }
    }

    void CheckCar()
    {
        Transform target = handler.targetTF;
        if (target == null)
        {
            handler.ctrl.taskManager.TM_Relevant(true);
            return;
        }

        string targetTag = target.gameObject.tag;

        if (targetTag != "Player" && targetTag != "AI")
        {
            handler.ctrl.taskManager.TM_Relevant(true);
            return;
        }

        if (targetTag == "Player" && handler.ctrl.irresistibleForceActive == false)
        {
            if (Player.CurrentObjectPlayerControl.GetComponentInChildren(typeof(CharacterInfo), true) as CharacterInfo == null)
            {
                Debug.Log("NPC: charnull");
                return;
            }
        }
    }
    #endregion Tasks
}
