/// <summary>
/// Receives an object of type T through Set.
/// </summary>
public interface IInversionControl<T>
{
    void Set(T obj);
}
