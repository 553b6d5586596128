/// <summary>
/// Receives a target of type T.
/// </summary>
public interface ISetTarget<T>
{
    void SetTarget(T target);
}
