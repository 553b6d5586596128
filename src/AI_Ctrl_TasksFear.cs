/*
 * Carries out the fear scenarios for one NPC by driving its WalkerController, animations and
 * sounds. The fear handler calls one scenario method, and each records itself through
 * RegisterTask. Line runaway follows the walker's line and reverses when facing the danger, panic
 * run steers the navmesh agent straight away from the danger, and stop-and-scream plays a fear
 * pose before switching to line runaway. Coroutines run on the controller, so DefaultModule's
 * StopAllCoroutines ends them along with any other coroutine the controller runs.
 */
using UnityEngine;
using System.Collections;

public class AI_Ctrl_TasksFear
{
    AI_Ctrl_TasksFearHandler handler;
    WalkerController walker;
    Coroutine fearInverse, fearPanicRun;
    
    public void InitTaskModule(AI_Ctrl_TasksFearHandler set)
    {
        handler = set;
        // The walker comes from handler.ctrl.lines, so the handler's controller must be set before
        // this call.
        walker = handler.ctrl.lines;
    }

    public void DefaultModule()
    {
        walker.AI.TypeMove = TypeLinearMove.Idle;
        walker.AI.Stop();
        handler.ctrl.StopAllCoroutines();
    }

    public void RegisterTask(AI_NPC_FearScenario typo)
    {
        // currTask is the number TM_ResumeTask re-issues and AI_Ctrl_FearPoints compares against
        // 1.
        handler.ctrl.currFearTask = typo;
        handler.ctrl.currTask = (int)typo;
    }

    void InnerExit()
    {
        // Crossfades over 0.5 s to MoveStates[0, 1], leaving a fear pose before moving.
        handler.ctrl.CrossFade(CharAnimHashes.MoveStates[0, 1], 0.5f, 0, 0.0f);
    }

#region Tasks

    /// <summary>
    /// UPD
    /// </summary>
    IEnumerator UPDFearInverse()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            CheckTargetAngle();
        }
    }

    IEnumerator ExitToOtherDelay(AI_NPC_FearScenario typo, float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);
        InnerExit();
        // Sends the line-run scenario through the task manager; while the NPC is still in the fear
        // state, this exits and re-enters that state.
        handler.ctrl.taskManager.TM_TaskSet(AI_NPC_States.FearState, (int)typo, handler.ctrl.relevantForce);
    }

    public void CheckTargetAngle()
    {
        if (handler == null || handler.dangerTF == null || handler.ctrl.CharTF == null)
            return;

        Vector3 targetPos = handler.dangerTF.position;
        Vector3 npcPos = handler.ctrl.CharTF.position;

        Vector3 direction = handler.dangerTF.position - handler.ctrl.CharTF.position;
        // Angle between facing and the direction to the danger, 0 to 180; danger straight ahead
        // gives 0, which is below 70, so the walker reverses along its line and advances.
        float localAngle = Vector3.Angle(direction, handler.ctrl.CharTF.forward);
        if (localAngle < 70)
        {
            walker.Info.inverseDirection = !walker.Info.inverseDirection;
            walker.GoNext();
        }
    }

    //Just move
    public void LineMoveRunaway(AI_NPC_FearScenario type)
    {
        if (handler.dangerTF == null)
            handler.dangerTF = Player.CurrentObjectPlayerControl;

        InnerExit();
        handler.ctrl.npc_SoundController.SoundFearScream();

        CheckTargetAngle();
        walker.AI.TypeMove = TypeLinearMove.Run;
        walker.AI.Move();
        
        // Re-checks once per second until LineMoveRunaway_EXIT stops it.
        fearInverse = handler.ctrl.StartCoroutine(UPDFearInverse());
        RegisterTask(type);
    }

    public void LineMoveRunaway_EXIT()
    {
        if (fearInverse != null) handler.ctrl.StopCoroutine(fearInverse);
        walker.AI.Stop();
    }

    public void PanicRun(AI_NPC_FearScenario type)
    {
        InnerExit();
        handler.ctrl.npc_SoundController.SoundFearScream();

        walker.AI.TypeMove = TypeLinearMove.Run;
        walker.AI.Move();

        // Stops any earlier panic coroutine so only one steers the agent.
        if (fearPanicRun != null) handler.ctrl.StopCoroutine(fearPanicRun);
        fearPanicRun = handler.ctrl.StartCoroutine(UPDFearPanicRun());
        RegisterTask(type);
    }

    IEnumerator UPDFearPanicRun()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.2f);
            if (handler != null && handler.ctrl != null && handler.ctrl.CharTF != null && handler.dangerTF != null)
            {
                // A point 480 times the danger's offset away from the NPC: with the danger 2 units
                // behind, the destination is 960 units ahead on the line from the danger through
                // the NPC. It is reset every 0.2 s and skipped while the agent is off the navmesh.
                Vector3 defTargetPos = (handler.ctrl.CharTF.position + (handler.ctrl.CharTF.position - handler.dangerTF.position) * 480f);

                if(walker.AI.Agent.isOnNavMesh)
                    walker.AI.Agent.SetDestination(defTargetPos);
            }
        }
    }

    public void StopAndScream(AI_NPC_FearScenario type)
    {
        walker.AI.TypeMove = TypeLinearMove.Idle;
        walker.AI.Stop();
        
        handler.ctrl.npc_SoundController.SoundFearDontShoot();
        // Integer Random.Range(0, 2) picks pose 0 or 1.
        handler.ctrl.CrossFade(CharAnimHashes.FearStates[Random.Range(0, 2)], 1f, 0, 0);

        // After 2.8 to 4.2 seconds (float range, both ends included) the NPC switches to line
        // runaway.
        handler.ctrl.StartCoroutine(ExitToOtherDelay(AI_NPC_FearScenario.ScenarioFearAndLineRun, Random.Range(2.8f, 4.2f)));
        RegisterTask(type);
    }

    public void GetRandomFear()
    {
        // 0 to 3 screams (40%), 4 to 7 runs along the line (40%), 8 or 9 panics (20%); exactly one
        // branch runs.
        int randomValue = Random.Range(0, 10); //0 - 9
        if (randomValue < 4)
        {
            StopAndScream(AI_NPC_FearScenario.ScenarioFearStopAndScream);
        }
        if (randomValue >= 4 && randomValue < 8)
        {
            LineMoveRunaway(AI_NPC_FearScenario.ScenarioFearAndLineRun);
        }
        if (randomValue >= 8)
        {
            PanicRun(AI_NPC_FearScenario.ScenarioFearAndNotLineRun);
        }
    }

#endregion T
}
