/// <summary>
/// Base for commands that can be both executed and cancelled.
/// </summary>
public abstract class AbstractCommand : ICommand {
    public abstract void Cancel();

    public abstract void Execute();
}
