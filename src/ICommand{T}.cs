/// <summary>
/// Command that runs on an element of type T and returns a bool.
/// </summary>
public interface ICommand<T>
{
    bool Execute(T elem);
}
