/// <summary>
/// Падение; индекс CharAnimHashes.FallStates (None не проигрывается).
/// </summary>
public enum CharacterFallState
{
    None,
    Fall,
    FallBack,
    GetUp
}
