/// <summary>
/// Fight state: none, hit or block, the same order as CharAnimHashes.FightStates.
/// </summary>
public enum CharacterFightState
{
    None,
    Hit,
    Block
}
