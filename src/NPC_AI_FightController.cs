/*
 * Chooses and runs an NPC's fight mode. InitModule, or ReInit after equipment changes, copies the
 * controller's haveWeapon flag into canShoot and refreshes melee stats from the equipment list.
 * LaunchFight then creates a shooting or melee I_AI_FightMode and starts it with this controller.
 * ExitFight and ExitToRelevant stop all controller coroutines and drop the mode; ExitToRelevant
 * also tells the task manager to leave FightingState.
 */
using UnityEngine;

/// <summary>
/// Боёвка AI
/// </summary>
public class NPC_AI_FightController
{
    public AI_Ctrl_TasksFightHandler handler;
    public I_AI_FightMode mode;
    public bool canShoot;
    public WalkerController walker;

    public float meleeAtkSpeed;
    public float meleeDMG;

    public float rangeAtkSpeed;
    public float rangeDMG;

    //Cosntants
    private const float fistAtkSpeed = 1.7f;
    private const float fistDMG = 2f;

    public void InitModule(AI_Ctrl_TasksFightHandler set)
    {
        handler = set;
        walker = handler.ctrl.lines;
        SetAvialableFightMode();
        // Melee stats are set even when the NPC is armed, so they are always filled.
        SetMeleeWeapon();
    }

    public void ReInit()
    {
        SetAvialableFightMode();
        SetMeleeWeapon();
    }

    public void SetAvialableFightMode()
    {
        canShoot = handler.ctrl.haveWeapon;
        if (canShoot) { SetRangeWeapon(); }
        else { SetMeleeWeapon(); }
    }

    private void SetMeleeWeapon()
    {
        meleeAtkSpeed = fistAtkSpeed;
        meleeDMG = fistDMG;
        // Fist values stay when no MeleeWeap is listed; with several, the last one in the list
        // wins.
        foreach (AI_EquipmentWeapon EW in handler.ctrl.weapon)
        {
            if (EW.type == AI_EquipmentType.MeleeWeap)
            {
                meleeAtkSpeed = EW.attackSpeed;
                meleeDMG = EW.weapDMG;
            }
        }
    }

    private void SetRangeWeapon()
    {
        rangeAtkSpeed = 0.5f;
    }

    /// <summary>
    /// Запуск процесса боя
    /// </summary>
    public void LaunchFight()
    {
        if (canShoot) { mode = new NPC_AI_FightShooting(); }
        else if (!canShoot) { mode = new NPC_AI_FightMelee() ;}
        mode.StartFight(this);
    }

    /// <summary>
    /// Выход из текущего боя
    /// </summary>
    public void ExitFight()
    {
        // This guard makes ExitFight a no-op when no fight runs. ExitToRelevant has no guard and
        // calls mode.ExitFight directly, so it expects LaunchFight to have run.
        if (mode == null) return;
        handler.ctrl.StopAllCoroutines();
        mode.ExitFight();
        mode = null;
    }

    public void ExitToRelevant()
    {
        handler.ctrl.StopAllCoroutines();
        mode.ExitFight();
        mode = null;
        handler.ctrl.taskManager.TM_ExitProcess(AI_NPC_States.FightingState, 
                        (int)AI_NPC_FightScenario.Null, AI_NPC_ExitOrderTypo.ExitToRelevant);
    }


}
