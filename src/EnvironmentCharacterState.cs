/// <summary>
/// Среда персонажа: на земле или в воздухе (индекс массива InnerInputData.EnvironmentState).
/// </summary>
public enum EnvironmentCharacterState
{
    Ground,
    Air
}
