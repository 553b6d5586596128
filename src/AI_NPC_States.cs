/// <summary>
/// Состояния NPC. Порядок важен: AI_Ctrl_TaskManager не пускает в состояние со значением больше
/// текущего без force (старт с NullState, Freedom выше Fear и Fighting).
/// AllStateTask не входит в состояние, а отдаёт задачу обработчику простых задач.
/// </summary>
public enum AI_NPC_States
{
    CurrentState,
    FearState,
    FightingState,
    FreedomState,
    NullState,
    AllStateTask
}
