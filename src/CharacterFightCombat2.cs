/*
 * Melee attack state. UpdateState turns an attack press either into a switch to the fight ground
 * state or into queuing the next hit. The animator's AnimStart event, subscribed in StartState and
 * removed in ExitState, then starts the queued attack. CurAttack and NextAttack are the state
 * shared between these two paths.
 */
using UnityEngine;

/// <summary>
///  ласс в котором описано состо€ние при атаке
/// </summary>
class CharacterFightCombat2 : IState , IFixedState
{
    /// <summary>
    /// “екуща€ атака ( нажата клавиша)
    /// </summary>
    public int CurAttack;
    
    public int NextAttack;

    CharacterCombat CombatControl;
    ThirdPersonCharacter MainControl;

    CharacterInfo Info;
    
    /// <summary>
    /// timeToWaitAttack is not stored.
    /// </summary>
    public CharacterFightCombat2(CharacterInfo info, float timeToWaitAttack)
    {
        Info = info;
        MainControl = info.MoveControl;
        CombatControl = info.CombatControl;

        
    }


    /// <summary>
    /// Replaces the combat control taken from info in the constructor.
    /// </summary>
    public void Init(CharacterCombat combat)
    {
        CombatControl = combat;
    }

    bool isActive;


    /// <summary>
    /// Raised by the animator wrapper; any id other than Attack is ignored.
    /// </summary>
    void OnAnimationStart(int id)
    {

        if ((CharacterWeaponCombat)id == CharacterWeaponCombat.Attack)
        {
            
            StartAttack();
        }

    }
    /// <summary>
    /// Start procces of attack 
    /// </summary>
    void StartAttack()
    {
        CombatControl.CurrentState = CharacterWeaponCombat.Attack;

        CurAttack = NextAttack;

        // The action code is three per attack index: NextAttack 1 gives action 3, and NextAttack 0
        // gives action 0.
        var action = CurAttack * 3;

        MainControl.Input.SetAction(action);

        Info.Anim.SetInteger(CharAnimHashes.i_Action, action);
        
        NextAttack = 0;
    }

    #region State


    public void StartState()
    {
        Info.AW.AnimStart += OnAnimationStart;
        // Crossfades on layer 1 over 0.25 s into combat animation slot 6; ExitState leaves through
        // slot 7.
        Info.AW.CrossFadeInFixedTime(CharAnimHashes.CombatStates[6], 0.25f, 1);
        isActive = true;
    }
    
    public void ExitState()
    {
        isActive = false;
        Info.AW.AnimStart -= OnAnimationStart;
        NextAttack = 0;
        Info.AW.CrossFadeInFixedTime(CharAnimHashes.CombatStates[7], 0.25f, 1);
        
    }

    bool CheckInCloseObstacle(out Collider[] clds)
    {
        
        clds = null;
        return false;
    }

    public void UpdateState()
    {
        if(!isActive)
        {
            return;
        }

        if (CombatControl.InputData.Attack == 1)
        {
            var inp = MainControl.Input;
            // Read once, so if the Move branch switches to Fight, the Fight branch below still
            // sees the old value and the press only changes the ground state.
            var gr = MainControl.StateGround;
            if (gr == CharacterGroundState.Move)
            {
                inp.SetTypeMove(CharacterMoveType.Free2D);
                inp.SetGroundState(CharacterGroundState.Fight);
                
                inp.SetStateMove(CharacterMoveState.Stand);
            }
            if (gr == CharacterGroundState.Fight)
            {
                // First press with CurAttack 0: NextAttack becomes 0, action 3 is set, and
                // CurAttack becomes 1. A later press copies 1 into NextAttack, so the next
                // StartAttack uses action 3.
                NextAttack = CurAttack;
                if (CurAttack == 0)
                {
                    inp.SetAction(3);
                }
                CurAttack = 1;
            }
        }
        // While the state is active, the press is consumed on every update, whether or not it was
        // used.
        CombatControl.InputData.Attack = 0;
    }


    #endregion


}
