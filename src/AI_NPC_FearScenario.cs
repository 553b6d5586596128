/// <summary>
/// Задачи состояния страха. Номер задачи передаётся как int: 1 - стоять и кричать, 4 - паника.
/// </summary>
public enum AI_NPC_FearScenario
{
    Null = 0,
    ScenarioFearStopAndScream = 1,
    ScenarioFearAndLineRun = 2,
    ScenarioRandomFear = 3,
    ScenarioFearAndNotLineRun = 4
}
