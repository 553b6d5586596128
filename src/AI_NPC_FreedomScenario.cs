/// <summary>
/// Задачи состояния свободы. Номер задачи передаётся как int: 1 - гулять, 4 - толкнули, 7 - стоять.
/// </summary>
public enum AI_NPC_FreedomScenario
{
    Null = 0,
    ScenarioWalkOnCity = 1,
    ScenarioLookAtTF = 2,
    ScenarioStopAndAfterSay = 3,
    ScenarioPushWithTarget = 4,
    ScenarioSaySomething = 5,
    ScenarioDefaulTask = 6,
    ScenarioIdle = 7
}
