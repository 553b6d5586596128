/// <summary>
/// Runs any command by calling its Execute; it never calls Cancel.
/// </summary>
public abstract class AbstractCommandExecutor : ICommandExecutor<ICommand> {
    public void Execute(ICommand command) {
        command.Execute();
    }
}
