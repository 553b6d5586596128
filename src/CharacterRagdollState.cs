/// <summary>
/// Ragdoll state of a character: none, fall, lie or get up.
/// </summary>
public enum CharacterRagdollState
{
    None,
    Fall,
    Lie,
    GetUp
}
