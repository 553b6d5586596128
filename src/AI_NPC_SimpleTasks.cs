/// <summary>
/// Простые задачи (для всех состояний). Номер задачи передаётся как int: 0 - NullTask.
/// </summary>
public enum AI_NPC_SimpleTasks
{
    NullTask = 0,
    TaskDeath = 1,
    TaskLostLine = 2,
    TaskInverseLine = 3,
    TaskExitCar = 4,
    TaskCarPushMe = 5
}
