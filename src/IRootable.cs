/// <summary>
/// Receives a root object of type T.
/// </summary>
public interface IRootable<T>
{
    void SetRoot(T root);
}
