/*
 * Routes one-shot simple tasks for an NPC controller. InitModule stores the controller and hands
 * this handler to the AI_Ctrl_TasksSimple instance, so it must run before SetTask or ExitTask.
 * SetTask records the task as next and current, flags it true in the controller's
 * dict_SimpleTasks, then dispatches to the matching tasks method. ExitTask clears the flag and the
 * current task, and only for NullTask does it also reset the module through DefaultModule.
 */
using UnityEngine;

public class AI_Ctrl_TaskSimpleHandler
{
    public NPC_HumanAI_Controller ctrl;
    private AI_NPC_States stateIT;

    public AI_Ctrl_TasksSimple tasks = new AI_Ctrl_TasksSimple(); //обработчик процедур

    public Transform lookTF;
    public Transform moveTF;

    public void InitModule(NPC_HumanAI_Controller setController)
    {
        ctrl = setController;
        tasks.InitTaskModule(this);
    }

    public void DefaultModule()
    {
        ctrl.currSimpleTask = AI_NPC_SimpleTasks.NullTask;
        ctrl.nextSimpleTask = AI_NPC_SimpleTasks.NullTask;
        lookTF = null;
        moveTF = null;
        // Only keys already in dict_SimpleTasks are set back to false; the loop never adds
        // entries.
        foreach (AI_NPC_SimpleTasks val in System.Enum.GetValues(typeof(AI_NPC_SimpleTasks)))
        {if (ctrl.dict_SimpleTasks.ContainsKey(val)){ctrl.dict_SimpleTasks[val] = false;}}
    }

    public void SetTask(int taskName, bool force)
    {
        ctrl.nextSimpleTask = (AI_NPC_SimpleTasks)taskName;
        // An id missing from the dictionary stays in nextSimpleTask, but the flag, the current
        // task and the dispatch below are all skipped.
        if (!ctrl.dict_SimpleTasks.ContainsKey(ctrl.nextSimpleTask)) { Debug.Log("Словарь не содержит этого"); return; }
        ctrl.dict_SimpleTasks[(AI_NPC_SimpleTasks)taskName] = true;
        ctrl.currSimpleTask = (AI_NPC_SimpleTasks)taskName;
        switch (ctrl.nextSimpleTask)
        {
            case AI_NPC_SimpleTasks.TaskDeath: tasks.Death(); break;
            case AI_NPC_SimpleTasks.TaskLostLine: tasks.LostTheLine(); break;
            case AI_NPC_SimpleTasks.TaskInverseLine: tasks.InverseLine(); break;
            case AI_NPC_SimpleTasks.TaskExitCar: break;
            case AI_NPC_SimpleTasks.TaskCarPushMe: tasks.CarPushNPC(); break;
            case AI_NPC_SimpleTasks.NullTask: break;
        }
    }

    public void ExitTask(int taskName, AI_NPC_ExitOrderTypo exitTypo)
    {
        switch ((AI_NPC_SimpleTasks)taskName)
        {
            case AI_NPC_SimpleTasks.NullTask:
                ExitState(exitTypo);
                break;
        }
        // The flag and current task are cleared for every id, whether or not it matched a case
        // above.
        ctrl.dict_SimpleTasks[(AI_NPC_SimpleTasks)taskName] = false;
        ctrl.currSimpleTask = AI_NPC_SimpleTasks.NullTask;
    }

    private void ExitState(AI_NPC_ExitOrderTypo exitTypo)
    {
        DefaultModule();
    }
}
