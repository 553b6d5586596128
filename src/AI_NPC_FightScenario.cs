/// <summary>
/// Задачи состояния боя. Номер задачи передаётся как int: 0 - выход, 1 - бой.
/// </summary>
public enum AI_NPC_FightScenario
{
    Null = 0,
    ScenarioFight = 1
}
