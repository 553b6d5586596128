/// <summary>
/// State with a start call and an exit call.
/// </summary>
public interface IFixedState
{
    void StartState();
    void ExitState();
}
