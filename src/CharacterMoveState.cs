/// <summary>
/// Поза при движении; первый индекс CharAnimHashes.MoveStates.
/// </summary>
public enum CharacterMoveState
{
    Stand,
    Crouch
}
