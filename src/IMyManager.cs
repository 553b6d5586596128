/// <summary>
/// Managed unit with a priority, an in-use flag and a ManualUpdate call.
/// </summary>
public interface IMyManager
{
    int Priority { get; }

    bool IsUsed { get; }

    void ManualUpdate();
}
