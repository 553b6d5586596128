/// <summary>
/// Тип движения. Проверяется через &amp;, поэтому значения - биты; он же индекс массива
/// InnerInputData.TypeMove и второй индекс CharAnimHashes.MoveStates, поэтому значения идут с нуля без пропусков.
/// </summary>
public enum CharacterMoveType
{
    None = 0,
    Linear = 1,
    Free2D = 2
}
