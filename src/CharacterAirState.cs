/// <summary>
/// Air state of a character: none, jump or climb.
/// </summary>
public enum CharacterAirState
{
    None,
    Jump,
    Climb
}
