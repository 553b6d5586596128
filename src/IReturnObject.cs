/// <summary>
/// Takes back an element and returns a bool result.
/// </summary>
public interface IReturnObject<T>
{
    bool Return(T elem);
}
