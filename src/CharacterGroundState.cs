/// <summary>
/// Состояние персонажа на земле; индекс массива InnerInputData.GroundState.
/// </summary>
public enum CharacterGroundState
{
    None,
    Fall,
    Move,
    Damage,
    Attack,
    Fight
}
