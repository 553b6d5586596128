/// <summary>
/// Conditional command: Can reports whether it may run, Execute runs it, and ImprovedExecute runs
/// it and returns a bool.
/// </summary>
public interface ICommandConditional
{
    bool Can();

    void Execute();

    bool ImprovedExecute();
}
