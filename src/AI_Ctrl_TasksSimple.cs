/*
 * Holds the actions behind simple tasks, called from AI_Ctrl_TaskSimpleHandler.SetTask after
 * InitTaskModule has cached the handler and the controller's walker. Death and car push play a
 * sound and raise the controller's irresistibleForceActive flag; the line tasks act on the walker.
 */
using UnityEngine;

public class AI_Ctrl_TasksSimple 
{
    private AI_Ctrl_TaskSimpleHandler handler;
    private WalkerController walker;

    public void InitTaskModule(AI_Ctrl_TaskSimpleHandler set)
    {
        handler = set;
        walker = handler.ctrl.lines;
    }

    /// <summary>
    /// Смерть
    /// </summary>
    public void Death()
    {
        handler.ctrl.npc_SoundController.SoundPlayDeath();
        handler.ctrl.irresistibleForceActive = true;
    }

    /// <summary>
    /// CarPush
    /// </summary>
    public void CarPushNPC()
    {
        handler.ctrl.npc_SoundController.SoundPlayHurt();
        handler.ctrl.irresistibleForceActive = true;
        handler.ctrl.pushCar = true;
    }

    /// <summary>
    /// InverseLine
    /// </summary>
    public void InverseLine()
    {
        // The direction is flipped first so that GoNext heads to the next point along the reversed
        // route.
        walker.Info.inverseDirection = !walker.Info.inverseDirection;
        walker.GoNext();
    }

    /// <summary>
    /// потеря пути
    /// </summary>
    public void LostTheLine()
    {
        walker.MoveNearLane();
    }
}
