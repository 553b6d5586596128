/// <summary>
/// Command whose Execute returns a result of type T.
/// </summary>
public interface ICommandImproved<T>
{
    T Execute();
}
