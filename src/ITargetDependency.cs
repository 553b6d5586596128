/// <summary>
/// Receives a target of type T through SetTarget.
/// </summary>
public interface ITargetDependency<T>
{
    void SetTarget(T target);
}
