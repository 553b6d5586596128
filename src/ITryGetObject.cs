/// <summary>
/// Tries to get an element, returning a bool and the element.
/// </summary>
public interface ITryGetObject<T>
{
    bool TryGet(out T elem);
}
