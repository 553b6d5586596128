/*
 * Range combat variant that reuses the base state table but swaps in its own entry for the Attack
 * state (index 3). It then runs its own copy of the per-update transition logic.
 */
using UnityEngine;

public class CharacterMinigunRangeCombat : CharacterRangeCombat
{
    public CharacterMinigunRangeCombat()
    {

    }
    public CharacterMinigunRangeCombat(CharacterCombat CombatControl, IRangeWeapon weapon)  : base (CombatControl, weapon)
    {

    }

    protected override void Init()
    {
        // Base Init sets m_IsInit, so a repeated call returns here and does not rebuild the table.
        if (m_IsInit)
        {
            return;
        }
        base.Init();
        // Unlike the base Attack entry, the moves to idle, to index 2 and to Attack itself get
        // priorities 1, 2 and 3 instead of 0, 1 and 2. The negative crossfade time at index 5
        // means that move starts its transition without a crossfade.
        statesInfo[3] = new StateInfo(3)
        {
            priorityTrans = new int[] { 1, 0, 2, 3, 0, 4, 0, 6 },
            speedTrans = new float[] { .0f, .0f, .0f, .0f, .0f, .0f, .0f, .0f },
            speedAnimTrans = new float[] { 0.0f, 0.0f, 0.1f, 0.0f, 0.0f, -0.1f, 0.0f, 0.0f },
            CheckActionEnd = emptyTrue,
            ActionStart = Attack

        };
    }

    public override void UpdateState()
    {
        if(!isActive)
        {
            return;
        }
        actionModule.Update();
        

        var oldState = CombatControl.CurrentState;
        var oldNext = CombatControl.NextState;
        var offStateCh = oldState;
        var st = statesInfo[(int)oldState];
        var nw = CheckNextState(st);
        if (nw > -1)
        {
            var ws = (CharacterWeaponCombat)nw;
            if (oldState != ws && ws != oldNext)
            {
                if (oldState != oldNext)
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
        // Attack's ActionStart runs on every update while the state is Attack, not only on entry,
        // so Fire is tried each update.
        if(CombatControl.CurrentState == CharacterWeaponCombat.Attack || offStateCh != CombatControl.CurrentState){
            statesInfo[(int)CombatControl.CurrentState].ActionStart();
        }
    }


}
