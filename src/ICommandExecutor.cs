/// <summary>
/// Executor for commands of a type constrained to ICommand.
/// </summary>
public interface ICommandExecutor<TCommand> where TCommand : ICommand
{
	void Execute(TCommand command);
}
