/*
 * Hashes of the character animator's parameters and states, computed once. Array indices follow
 * the enums: CombatStates by CharacterWeaponCombat, FallStates by CharacterFallState, MoveStates by
 * [CharacterMoveState, CharacterMoveType]. FallBack and GetUp are names of the clips that are
 * overridden (fall direction, getting up from the back or the front).
 */
using UnityEngine;

public static class CharAnimHashes
{
    // Параметры аниматора
    public static readonly int X = Animator.StringToHash("X");
    public static readonly int Y = Animator.StringToHash("Y");
    public static readonly int Z = Animator.StringToHash("Z");
    public static readonly int i_Action = Animator.StringToHash("i_Action");

    // Имена подменяемых клипов
    public const string FallBack = "FallBack";
    public const string GetUp = "GetUp";

    /// <summary>
    /// Состояния слоя 1 по CharacterWeaponCombat.
    /// </summary>
    public static readonly int[] CombatStates = new int[]
    {
        Animator.StringToHash("Relax"),
        Animator.StringToHash("Idle"),
        Animator.StringToHash("Aim"),
        Animator.StringToHash("Attack"),
        Animator.StringToHash("Reload"),
        Animator.StringToHash("BetweenAttacks"),
        Animator.StringToHash("PickUpWeapon"),
        Animator.StringToHash("ReturnBackWeapon")
    };

    /// <summary>
    /// Состояния падения по CharacterFallState (None не проигрывается).
    /// </summary>
    public static readonly int[] FallStates = new int[]
    {
        Animator.StringToHash("None"),
        Animator.StringToHash("Fall"),
        Animator.StringToHash(FallBack),
        Animator.StringToHash(GetUp)
    };

    public static readonly int[] FightStates = new int[]
    {
        Animator.StringToHash("Fight"),
        Animator.StringToHash("FightHit"),
        Animator.StringToHash("FightBlock")
    };

    public static readonly int[] FearStates = new int[]
    {
        Animator.StringToHash("Fear"),
        Animator.StringToHash("FearDontShoot")
    };

    /// <summary>
    /// [CharacterMoveState, CharacterMoveType]: стоя/присев, без типа/линейно/свободно.
    /// </summary>
    public static readonly int[,] MoveStates = new int[,]
    {
        { Animator.StringToHash("Move"), Animator.StringToHash("MoveLinear"), Animator.StringToHash("MoveFree2D") },
        { Animator.StringToHash("Crouch"), Animator.StringToHash("CrouchLinear"), Animator.StringToHash("CrouchFree2D") }
    };
}
