/*
 * Ranged weapon combat as a table-driven state machine over CharacterWeaponCombat values. Init
 * builds one StateInfo per state. On each update, CheckInput turns the input and weapon flags into
 * one flag per target state, and CheckNextState picks the allowed target with the highest
 * priority. ChangeState then asks CombatControl.Transition to move there and crossfades the
 * matching animation. CurrentState and NextState live in CombatControl; this class only requests
 * changes, and statesInfo and inputParams exist only after Init.
 */
using UnityEngine;

/// <summary>
/// class of range combat
/// </summary>
public class CharacterRangeCombat : AbstractFightCombat , IState, IFixedState
{
    protected CharacterCombat CombatControl;

    IRangeWeapon weapon;
    /// <summary>
    /// Use for Pickup
    /// </summary>
    protected TimerActionModule actionModule;
    protected bool isActive;

    /// <summary>
    /// info about state machine
    /// </summary>
    protected StateInfo[] statesInfo;
    /// <summary>
    /// One 0/1 flag per target state, rewritten by CheckInput on every CheckNextState call.
    /// </summary>
    int[] inputParams;
    
    public CharacterRangeCombat() { }

    public CharacterRangeCombat(CharacterCombat CombatControl, IRangeWeapon weapon)
    {

        this.CombatControl = CombatControl;
        this.weapon = weapon;
    }


    public void SetWeapon(IRangeWeapon weapon)
    {
        this.weapon = weapon;
    }

    public void SetCombatControl(CharacterCombat CombatControl)
    {
        this.CombatControl = CombatControl;

    }
    public void Set(CharacterCombat CombatControl, IRangeWeapon weapon)
    {
        SetCombatControl(CombatControl);
        SetWeapon(weapon);
    }


    protected override void Init()
    {
        if (m_IsInit)
        {
            return;
        }
        m_IsInit = true;

        // Both arrays have CountCharacterWeaponActions entries. Each StateInfo's eight-entry
        // tables must match that length, because CheckNextState indexes priorityTrans by
        // inputParams.Length.
        inputParams = new int[StaticDataCharacterCombat.CountCharacterWeaponActions];

        statesInfo = new StateInfo[StaticDataCharacterCombat.CountCharacterWeaponActions];



        // A 0.727 s timer: it is reset on entry to states 6 and 7, advanced in UpdateState, and
        // decides when those two states count as finished.
        actionModule = new TimerActionModule(0.727f);

        // The constructor argument is the state's own priority. priorityTrans[i] is the priority
        // of moving to state i (0 forbids the move), speedTrans[i] is the Transition duration, and
        // speedAnimTrans[i] is the crossfade time, where a negative value skips the crossfade.
        statesInfo[0] = new StateInfo(1)
        {
            priorityTrans = new int[] { 0, 3, 2, 0, 4, 0, 5, 6 },
            speedTrans = new float[] { .0f, .25f, .25f, .0f, .0f, .0f, .0f, .0f },
            speedAnimTrans = new float[] { 0.0f, 0.25f, 0.25f, 0.0f, 0.25f, 0.0f, 0.25f, 0.25f },
            CheckActionEnd = emptyTrue,
            ActionStart = empty

        };


        statesInfo[1] = new StateInfo(2)
        {
            priorityTrans = new int[] { 1, 0, 3, 0, 4, 0, 0, 0 },
            speedTrans = new float[] { 0.0f, .0f, 0.15f, 0.0f, .0f, 0.0f, 0.0f, 0.0f },
            speedAnimTrans = new float[] { 0.1f, 0.0f, 0.15f, 0.0f, 0.15f, 0.0f, 0.0f, 0.0f },
            CheckActionEnd = emptyTrue,
            ActionStart = empty
        };
        // The state at index 2 (priority 2) ends when the aim input is released. Example: while
        // aim is held and attack is pressed with the weapon idle, pr is 2, index 3 with priority 4
        // beats it and is chosen; if reload is also requested, index 4 with priority 5 wins
        // instead.
        statesInfo[2] = new StateInfo(2)
        {
            priorityTrans = new int[] { 1, 3, 0, 4, 5, 0, 0, 6 },
            speedTrans = new float[] { 0.25f, .0f, .0f, 0.0f, .0f, 0.0f, 0.0f, 0.0f },
            speedAnimTrans = new float[] { 0.25f, 0.15f, 0.0f, 0.1f, 0.15f, 0.0f, 0.0f, 0.25f },
            CheckActionEnd = CheckAim,
            ActionStart = empty
        };


        statesInfo[3] = new StateInfo(3)
        {
            priorityTrans = new int[] { 0, 0, 1, 2, 0, 4, 0, 6 },
            speedTrans = new float[] { .0f, .0f, .0f, .0f, .0f, .0f, .0f, .0f },
            speedAnimTrans = new float[] { 0.0f, 0.0f, 0.1f, 0.0f, 0.0f, -0.1f, 0.0f, 0.0f },
            CheckActionEnd = emptyTrue,
            ActionStart = Attack

        };


        statesInfo[4] = new StateInfo(4)
        {
            priorityTrans = new int[] { 1, 3, 2, 0, 0, 0, 0, 5 },
            speedTrans = new float[] { .25f, .25f, .25f, .0f, .0f, .0f, .0f, .0f },
            speedAnimTrans = new float[] { 0.25f, 0.25f, 0.25f, 0.0f, 0.0f, 0.0f, 0.0f, 0.25f },
            CheckActionEnd = CheckReload,
            ActionStart = Reload
        };
        statesInfo[5] = new StateInfo(5)
        {
            priorityTrans = new int[] { 1, 0, 2, 3, 4, 0, 0, 6 },
            speedTrans = new float[] { .2f, .0f, .0f, .0f, .0f, .0f, .0f, .0f },
            speedAnimTrans = new float[] { 0.2f, 0f, 0.1f, 0.1f, 0.25f, 0f, 0f, 0f },
            CheckActionEnd = CheckEndAttack,
            ActionStart = empty
        };
        
        // The exit to 0 has priority 1, below this state's 2, so it waits for the timer to end;
        // the exit to 7 has priority 3 and can cut the timer short.
        statesInfo[6] = 
            new StateInfo(2) {
            priorityTrans = new int[] {1,0,0,0,0,0,0,3},
            speedTrans = new float[] { 0, 0.0f, .0f, .0f, .0f, .0f, .0f, 0.1f },
            speedAnimTrans = new float[] { 0.15f, 0.0f, .0f, .0f, .0f, .0f, .0f, 0.1f },
            CheckActionEnd = CheckPickUpEnd,
            ActionStart = ChangeActionModule
        };

        // With its own priority 3, both exits (to 0 and to 6) wait until the timer ends.
        statesInfo[7] =
          new StateInfo(3)
        {
            priorityTrans = new int[] { 1, 0, 0, 0, 0, 0, 2, 0 },
            speedTrans = new float[] { .0f, .0f, .0f, .0f, .0f, .0f, .0f, .0f },
            speedAnimTrans = new float[] { 0.15f, 0.0f, .0f, .0f, .0f, .0f, 0.15f, 0 },
            CheckActionEnd = CheckActionEnd,
            ActionStart = ChangeActionModule
        };
    }


    int CheckAim()
    {
        // Returns 1 (ended) once the aim input drops to 0; like the other checks, it treats the
        // flags as 0/1 ints.
        return 1 - CombatControl.InputData.Aim;
    }
    int CheckReload()
    {
        return 1 - weapon.IsReload;
    }
    void Reload()
    {
        weapon.Reload();
    }

    int CheckEndAttack()
    {
        return 1 - weapon.IsAttack;
    }
    /// <summary>
    /// Check if implement attack
    /// </summary>
    int CheckAttack()
    {
        return weapon.IsAttack;
    }
    /// <summary>
    /// Try attack
    /// </summary>
    protected void Attack()
    {

        // Raises the combat attack event only when Fire reports true.
        bool fireEvent = weapon.Fire();
        if (fireEvent)
        {
            CombatControl.AttackCallEvent();
                
        }
    }


    void ChangeActionModule()
    {
        actionModule.Reset();
    }
    
    int CheckActionEnd()
    {
        return actionModule.CheckEnd();
    }

    /// <summary>
    /// When the timer ends, marks the weapon as equipped in the same call that lets the state be
    /// left.
    /// </summary>
    int CheckPickUpEnd()
    {
        var resTimer = CheckActionEnd();
        if(resTimer == 1)
        {
            CombatControl.Parameters.IsEquipWeapon = true;
        }
        return resTimer;
    }


    #region state


    public void StartState()
    {
        isActive = true;
    }
    public void ExitState()
    {
        // Requests a move to state 0 with the current state's timings before deactivating.
        ChangeState(statesInfo[(int)CombatControl.CurrentState], 0);
        isActive = false;
    }

    bool CheckInCloseObstacle(out Collider[] clds)
    {
        
        clds = null;
        return false;
    }

    /// <summary>
    /// Like CheckInput, but it omits index 5, the IsFullEmpty condition on auto reload and the
    /// per-state masking.
    /// </summary>
    void CheckInput2(InputCharacterCombat input, ParametersCharacterCombat prms)
    {

        //Check auto reload
        input.Reload |= prms.AutoReload ? (weapon.Ammo.IsEmptyCage ? 1 : 0) : 0;

        //Event processing
        inputParams[4] = input.Reload * weapon.CanReload ;
        
        inputParams[2] = input.Aim | input.Attack;
        inputParams[7] = input.ReturnInBackWeapon;
        inputParams[6] = input.PickUpWeapon;
        var isAttack = weapon.IsAttack;
        inputParams[3] = input.Attack * (1 - isAttack);
        inputParams[0] = 1;
        
    }


    /// <summary>
    /// Auto reload ORs into the shared InputData, so the request stays set after this call. A
    /// reload flag counts only when the weapon can reload.
    /// </summary>
    void CheckInput(InputCharacterCombat input, ParametersCharacterCombat prms, StateInfo si)
    {

        //Check auto reload
        input.Reload |= prms.AutoReload ? (weapon.Ammo.IsEmptyCage && !weapon.Ammo.IsFullEmpty ? 1 : 0) : 0;
        var isAttackPrev = weapon.IsAttack;
        //Event processing
        inputParams[4] = input.Reload * weapon.CanReload ;
        
        inputParams[2] = input.Aim | input.Attack;
        inputParams[7] = input.ReturnInBackWeapon;
        inputParams[6] = input.PickUpWeapon;
        var isAttack = weapon.IsAttack;
        inputParams[5] = isAttackPrev;
        // Attack is requested only while the weapon is not already attacking.
        inputParams[3] = input.Attack * (1 - isAttack);
        // State 0 is always requested, so wherever it is allowed, the machine falls back to it
        // once the current action ends. Index 1 is never written and stays 0.
        inputParams[0] = 1;
        //if not priority -> = 0
        var pt = si.priorityTrans;
        
       
        //apply
        for (int i = 0; i < pt.Length; i++)
        {
            // Zeroes the flags of targets that the current state does not allow.
            inputParams[i] *= pt[i] <= 0 ? 0 : 1;
        }
        
    }
    
    protected int CheckNextState(StateInfo si)
    {
        var input = CombatControl.InputData;
         CheckInput(input, CombatControl.Parameters, si);


        int nextId = -1;
        
        int isActionEnd = si.CheckActionEnd();

        // While the current action runs, the state's own priority is the bar to beat; once
        // CheckActionEnd returns 1, the bar drops to 0.
        int pr = si.priority * (1 - isActionEnd);
        int t;
        //if not priority -> = 0
        for (int i = 0; i < inputParams.Length; i++)
        {
            // Branch-free selection: t is 1 when input i is set and its priority beats the best so
            // far, and then i and that priority replace nextId and pr. Ties keep the lower index,
            // and -1 means stay.
            t = inputParams[i] & (pr < si.priorityTrans[i] ? 1 : 0);
            nextId = (1 - t) * (nextId)+(i) * (t);
            pr = (1 - t) * (pr) + (si.priorityTrans[i]) * t;
        }

        return nextId;
    }
    
    void ChangeState(StateInfo curState, int nw)
    {
        var curStateCombat = CombatControl.CurrentState;
        
        var oldNext = CombatControl.NextState;
        
        var stateWasChanged = CombatControl.CurrentState;
        

        if(nw > -1) {
            var ws = (CharacterWeaponCombat)nw;
            // A target that is already current or already pending is ignored.
            if (curStateCombat != ws && ws != oldNext)
            {
                // A different transition is pending, so it is cancelled before the new one starts.
                if (curStateCombat != oldNext)
                {
                    CombatControl.Transition.Cancel();
                }

                CombatControl.NextState = ws;
                CombatControl.Transition.Start(curState.speedTrans[nw]);
                if (curState.speedAnimTrans[nw] >= 0)
                {
                    CombatControl.AW.CrossFadeInFixedTime(
                        CharAnimHashes.CombatStates[nw], curState.speedAnimTrans[nw], 1);
                }
            }
        }
        // Attack's ActionStart runs on every update while in Attack; other states run it only when
        // CurrentState changed during this call, through the Transition calls above.
        if(CombatControl.CurrentState == CharacterWeaponCombat.Attack || stateWasChanged != CombatControl.CurrentState)
        {
            statesInfo[(int)CombatControl.CurrentState].ActionStart();
        }
        
    }

    public virtual void UpdateState()
    {
        if(!isActive)
        {
            return;
        }
        // Advances the timer before CheckActionEnd reads it.
        actionModule.Update();
        var st = statesInfo[(int)CombatControl.CurrentState];
        var nw = CheckNextState(st);

        ChangeState(st, nw);
    }

    /// <summary>
    /// Same steps as UpdateState, with ChangeState written inline.
    /// </summary>
    public virtual void UpdateState2()
    {
        if(!isActive)
        {
            return;
        }

        actionModule.Update();
        
        var st = statesInfo[(int)CombatControl.CurrentState];
        var nw = CheckNextState(st);
        
        var curStateCombat = CombatControl.CurrentState;
        
        var oldNext = CombatControl.NextState;
        
        var stateWasChanged = CombatControl.CurrentState;
        

        if(nw > -1) {
            var ws = (CharacterWeaponCombat)nw;
            if (curStateCombat != ws && ws != oldNext)
            {
                if (curStateCombat != oldNext)
                {
                    CombatControl.Transition.Cancel();
                }

                CombatControl.NextState = ws;
                CombatControl.Transition.Start(st.speedTrans[nw]);
                if (st.speedAnimTrans[nw] >= 0)
                {
                    CombatControl.AW.CrossFadeInFixedTime(
                        CharAnimHashes.CombatStates[nw], st.speedAnimTrans[nw], 1);
                }
            }
        }
        if(CombatControl.CurrentState == CharacterWeaponCombat.Attack || stateWasChanged != CombatControl.CurrentState)
        {
            statesInfo[(int)CombatControl.CurrentState].ActionStart();
        }
        
    }


    #endregion


}
