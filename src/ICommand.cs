/// <summary>
/// Command contract with an Execute step and a Cancel step.
/// </summary>
public interface ICommand
{
    void Execute();

    void Cancel();
}
