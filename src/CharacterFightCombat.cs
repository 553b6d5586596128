/*
 * Runs the weapon combat state machine. Each active frame it reads input flags, picks the allowed
 * target with the highest transition priority from the current state's table, queues it on
 * CombatControl, and starts both the transition and an animation cross-fade. The base constructor
 * builds the tables through Init, before CombatControl is assigned. States 6 and 7 share one
 * TimerActionModule: their ActionStart resets it, and their CheckActionEnd reports when it has run
 * out. Nothing happens until StartState sets isActive.
 */
using System;
using UnityEngine;

/// <summary>
/// From the CharacterCombat.FightCombat.FightMechanic Control.
/// I divided States: Attack
/// </summary>
public class CharacterFightCombat : AbstractFightCombat, IState, IFixedState
{
    private CharacterCombat CombatControl;

    public CharacterFightCombat()
    {
    }

    public CharacterFightCombat(CharacterCombat combatControl)
    {
        CombatControl = combatControl;
    }

    /// <summary>
    /// From the Control. On State switch.
    /// </summary>
    /// <param name="CombatControl"></param>
    public void SetCombatControl(CharacterCombat CombatControl)
    {
        this.CombatControl = CombatControl;
    }

    public void Set(CharacterCombat CombatControl)
    {
        SetCombatControl(CombatControl);
    }

    private bool isActive;
    private TimerActionModule actionModule;
    private StateInfo[] statesInfo;
    private int[] inputParams;

    /// <summary>
    /// Every row is indexed by target state. When the current action has ended, the scan starts
    /// from zero, so an entry of 0 in priorityTrans is never picked.
    /// </summary>
    protected override void Init()
    {
        inputParams = new int[StaticDataCharacterCombat.CountCharacterWeaponActions];
        statesInfo = new StateInfo[StaticDataCharacterCombat.CountCharacterWeaponActions];
        actionModule = new TimerActionModule(timer: 0.1f);
        statesInfo[0] = new StateInfo(1)
        {
            priorityTrans =  new int[] {0, 3, 2, 0, 4, 0, 5, 6},
            speedTrans =     new float[] {0, 0.25f, 0.25f, 0, 0, 0, 0, 0},
            speedAnimTrans = new float[] {0, 0.25f, 0.25f, 0, 0.25f, 0, 0, 0.25f},

            CheckActionEnd = emptyTrue,
            ActionStart = empty
        };
        statesInfo[1] = new StateInfo(2)
        {
            priorityTrans =  new int[] {1, 0, 3, 0, 4, 0, 0, 0},
            speedTrans =     new float[] {0, 0, 0.15f, 0, 0, 0, 0, 0},
            speedAnimTrans = new float[] {0.1f, 0, 0.15f, 0, 0.15f, 0, 0, 0},

            CheckActionEnd = emptyTrue,
            ActionStart = empty
        };
        statesInfo[2] = new StateInfo(2)
        {
            priorityTrans =  new int[] {1, 3, 0, 4, 5, 0, 0, 0},
            speedTrans =     new float[8],
            speedAnimTrans = new float[] {0.25f, 0.15f, 0, 0.1f, 0.15f, 0, 0, 0},

            CheckActionEnd = emptyTrue,
            ActionStart = empty
        };
        // The negative speedAnimTrans entry for target 5 makes UpdateState skip the cross-fade for
        // that transition.
        statesInfo[3] = new StateInfo(3)
        {
            priorityTrans =  new int[] {0, 0, 1, 2, 0, 4, 0, 0},
            speedTrans =     new float[8],
            speedAnimTrans = new float[] {0, 0, 0.1f, 0, 0, -0.1f, 0, 0},

            CheckActionEnd = emptyTrue,
            ActionStart = empty
        };
        statesInfo[4] = new StateInfo(4)
        {
            priorityTrans =  new int[] {1, 3, 2, 0, 0, 0, 0, 5},
            speedTrans =     new float[] {0.25f, 0.25f, 0.25f, 0, 0, 0, 0, 0},
            speedAnimTrans = new float[] {0.25f, 0.25f, 0.25f, 0, 0, 0, 0, 0.25f},

            CheckActionEnd = emptyTrue,
            ActionStart = empty
        };
        statesInfo[5] = new StateInfo(3)
        {
            priorityTrans =  new int[] {0, 0, 1, 2, 0, 0, 0, 0},
            speedTrans =     new float[8],
            speedAnimTrans = new float[] {0, 0, 0.1f, 0.1f, 0, 0, 0, 0},

            CheckActionEnd = emptyTrue,
            ActionStart = empty
        };
        // CheckPickUpEnd also sets IsEquipWeapon once the timer has run out.
        statesInfo[6] = new StateInfo(2)
        {
            priorityTrans =  new int[] {1, 0, 0, 0, 0, 0, 0, 3},
            speedTrans =     new float[] {0, 0, 0, 0, 0, 0, 0, 0.1f},
            speedAnimTrans = new float[] {0.15f, 0, 0, 0, 0, 0, 0, 0.1f},

            CheckActionEnd = CheckPickUpEnd,
            ActionStart = ChangeActionModule
        };
        statesInfo[7] = new StateInfo(3)
        {
            priorityTrans =  new int[] {1, 0, 0, 0, 0, 0, 2, 0},
            speedTrans =     new float[8],
            speedAnimTrans = new float[] {0.15f, 0, 0, 0, 0, 0, 0.15f, 0},

            CheckActionEnd = CheckActionEnd,
            ActionStart = ChangeActionModule
        };
    }

    public void StartState()
    {
        // Layer 1 of the animator is muted while this state is active and restored to full weight
        // by ExitState.
        CombatControl.Anim.SetLayerWeight(1, 0);
        isActive = true;
    }

    public void ExitState()
    {
        CombatControl.Anim.SetLayerWeight(1, 1);
        isActive = false;
    }

    public void UpdateState()
    {
        if (!isActive) return;
        actionModule.Update();
        var curState = CombatControl.CurrentState;
        var nextState = CombatControl.NextState;
        var oldCurState = curState;
        var stateInfo = statesInfo[(Int32)curState];
        var trans = CheckNextState(stateInfo);
        if (trans > -1)
        {
            var enumNextState = (CharacterWeaponCombat) trans;
            // A target equal to the current or the already queued state is ignored, so the
            // transition is not restarted every frame.
            if (curState != enumNextState && enumNextState != nextState)
            {
                // A pending transition to another state is cancelled before the new one is queued.
                if (curState != nextState) CombatControl.Transition.Cancel(false);
                CombatControl.NextState = enumNextState;
                CombatControl.Transition.Start(stateInfo.speedTrans[trans], false);
                if (stateInfo.speedAnimTrans[trans] >= 0)
                    CombatControl.AW.CrossFadeInFixedTime
                    (CharAnimHashes.CombatStates[trans], stateInfo.speedAnimTrans[trans], 1);
            }
        }

        // ActionStart runs only when CurrentState changed during this call, which is how the timer
        // of states 6 and 7 gets reset.
        if (oldCurState != CombatControl.CurrentState)
        {
            statesInfo[(Int32) CombatControl.CurrentState].ActionStart();
        }
    }

    private void ChangeActionModule()
    {
        actionModule.Reset();
    }

    private int CheckActionEnd()
    {
        return actionModule.CheckEnd();
    }

    private int CheckPickUpEnd()
    {
        var res = CheckActionEnd();
        if (res == 1) CombatControl.Parameters.IsEquipWeapon = true;
        return res;
    }

    private int CheckNextState(StateInfo curState)
    {
        var res = -1;
        CheckInput(input: CombatControl.InputData);
        var actionStateEnd = curState.CheckActionEnd();
        // Branch-free selection: m is 0 or 1, so res and p either stay or take the new values.
        // From state 1 with its action ended (p = 0) and slots 2 and 4 set, slot 2 gives res 2, p
        // 3, and slot 4 then gives res 4, p 4. Ties keep the lower index, and -1 means no
        // transition.
        for (int i = 0, p = curState.priority * (1 - actionStateEnd); i < inputParams.Length; ++i)
        {
            var m = inputParams[i] & (p < curState.priorityTrans[i] ? 1 : 0);
            res = res * (1 - m) + i * m;
            p = p * (1 - m) + curState.priorityTrans[i] * m;
        }
        
        return res;
    }

    private void CheckInput(InputCharacterCombat input)
    {
        // Only slots 6 and 7 are written from input here. Slot 0 becomes 1 minus the OR of the
        // other slots. The selection arithmetic assumes every slot holds 0 or 1.
        inputParams[7] = input.ReturnInBackWeapon;
        inputParams[6] = input.PickUpWeapon;
        int sum = 0;
        for (int i = 1; i < inputParams.Length; ++i)
        {
            sum |= inputParams[i];
        }
        inputParams[0] = 1 - sum;
    }
}
