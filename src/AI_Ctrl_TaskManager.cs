/// <summary>
/// Routes state and task orders for one NPC controller to the handler of each state and runs the
/// matching exits. TM_TaskSet applies the controller's guards, switches the current state through
/// TryEnterToState, then hands the task number to the fear, fighting, freedom or all-state handler.
/// TM_ExitProcess calls that handler's exit and, depending on the exit type, clears the state and
/// falls back to the controller's stored relevant state and task. InitModule must run first, since
/// every method reads the controller it sets.
/// </summary>
public class AI_Ctrl_TaskManager
{
    NPC_HumanAI_Controller ctrl;

    // Relevant Task
    AI_NPC_States resumeState;
    int resumeTask;

    // IT
    bool itAllStatesTask;

    public void InitModule(NPC_HumanAI_Controller setController)
    {
        ctrl = setController;
    }

    /// <summary>
    /// Clears both force flags and sets current and next state to NullState.
    /// </summary>
    public void DefaultModule()
    {
        ctrl.irresistibleForce = false;
        ctrl.irresistibleForceActive = false;
        ctrl.currState = AI_NPC_States.NullState;
        ctrl.nextState = AI_NPC_States.NullState;
    }

    public void TM_TaskSet(AI_NPC_States type, int taskName, bool force)
    {
        if (ctrl == null)
            return;
        if (ctrl.character.VehicleControl.CharInVehicle) //check if character is in vehicle
            return;

        // irresistibleForce is overwritten on every call that gets past the vehicle check, even
        // when the request is then rejected.
        ctrl.irresistibleForce = force;
        bool goTask = true;
        itAllStatesTask = false;

        if (type == AI_NPC_States.AllStateTask)
            itAllStatesTask = true;

        // Unforced requests are dropped while the character is dead or while
        // irresistibleForceActive is set.
        if (!force && !ctrl.character.LifeControl.Lived)
            return;

        if (!force && ctrl.irresistibleForceActive)
            return;

        if (type != AI_NPC_States.AllStateTask)
            goTask = TryEnterToState(type, force);

        // EnterToTask gets currState, which TryEnterToState has just updated; AllStateTask leaves
        // the current state as it is and goes to simpleTaskHandler.
        if (goTask == true) EnterToTask(ctrl.currState, taskName, force, itAllStatesTask);
    }

    bool TryEnterToState(AI_NPC_States type, bool force)
    {
        bool TryDriveToState;
        if (!ctrl.dict_States.ContainsKey(type))
        {
            TryDriveToState = false;
            UnityEngine.Debug.Log("State Say: Dict not Have it");
        }
        else
        {
            // Compares the enums' numeric order: an unforced request can only move to a state
            // whose value is not greater than the current one. The same state passes, so it is
            // exited and entered again.
            if (type > ctrl.currState && force == false)
            {
                TryDriveToState = false;
                return TryDriveToState;
            }

            // SwitchState makes ExitDone change nothing, so the new state is assigned right after
            // the exit.
            ctrl.taskManager.TM_ExitProcess(ctrl.currState, 0, AI_NPC_ExitOrderTypo.SwitchState); //Exit current state
            ctrl.currState = type;
            TryDriveToState = true;
        }
        return TryDriveToState;
    }

    /// <summary>
    /// States with no case here receive no task.
    /// </summary>
    void EnterToTask(AI_NPC_States type, int task, bool force, bool forAllTasks)
    {
        if (forAllTasks)
        {
            ctrl.simpleTaskHandler.SetTask(task, force); //ALL TASK
            return;
        }
        switch (type) //State
        {
            case AI_NPC_States.FearState: //Fear
                ctrl.fearHandler.SetTask(task, force);
                break;
            case AI_NPC_States.FightingState:
                ctrl.fightHandler.SetTask(task, force); //IterableTask
                break;
            case AI_NPC_States.FreedomState:
                ctrl.freedomHandler.SetTask(task, force);
                break;
        }
    }

    public void TM_ExitProcess(AI_NPC_States state, int task, AI_NPC_ExitOrderTypo exitTypo)
    {
        switch (state)
        {
            case AI_NPC_States.CurrentState: //ALL task!
                ctrl.simpleTaskHandler.ExitTask(task, exitTypo);
                break;
            case AI_NPC_States.FearState: //Fear
                ctrl.fearHandler.ExitFear(task, exitTypo);
                break;
            case AI_NPC_States.FightingState: //Fight
                ctrl.fightHandler.ExitFight(task, exitTypo);
                break;
            case AI_NPC_States.FreedomState:
                ctrl.freedomHandler.ExitFreedom(task, exitTypo);
                break;
        }
        ExitDone(exitTypo);
    }

    /// <summary>
    /// ExitToRelevant clears the state and re-issues the relevant state through TM_Relevant;
    /// OnlyExit only clears it; other exit types leave currState untouched.
    /// </summary>
    void ExitDone(AI_NPC_ExitOrderTypo exitType)
    {
        if (exitType == AI_NPC_ExitOrderTypo.ExitToRelevant)
        {
            ctrl.currState = AI_NPC_States.NullState;
            TM_Relevant(false);
        }
        else if (exitType == AI_NPC_ExitOrderTypo.OnlyExit)
        {
            ctrl.currState = AI_NPC_States.NullState;
        }
    }

    /// <summary>
    /// needFindLine first makes the simple task lines call LostTheLine; the relevant state, task
    /// and force are read from the controller.
    /// </summary>
    public void TM_Relevant(bool needFindLine)
    {
        if (needFindLine == true) ctrl.simpleTaskHandler.tasks.LostTheLine();
        TM_ExitProcess(ctrl.currState, 0, AI_NPC_ExitOrderTypo.OnlyExit);
        TM_TaskSet(ctrl.relevantState, ctrl.relevantTaskName, ctrl.relevantForce);
    }

    System.Collections.IEnumerator CheckSuccesRelevant()
    {
        while (ctrl.irresistibleForceActive)
        {
            yield return null;
        }
        UnityEngine.Debug.Log("Exit to Relevant Repeat");
    }

    /// <summary>
    /// Re-issues the current state and task unforced; as the state equals currState,
    /// TryEnterToState exits it and enters it again.
    /// </summary>
    public void TM_ResumeTask()
    {
        TM_TaskSet(ctrl.currState, ctrl.currTask, false);
    }
}
