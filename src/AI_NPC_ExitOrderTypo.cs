/// <summary>
/// Как выходить из состояния: сменить состояние, вернуться к основной задаче или просто выйти.
/// </summary>
public enum AI_NPC_ExitOrderTypo
{
    SwitchState,
    ExitToRelevant,
    OnlyExit
}
