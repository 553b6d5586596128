/// <summary>
/// Takes back an object under a key and returns a bool result.
/// </summary>
public interface IReturnObjectByKey<U, T>
{
    bool Return(U key,T obj);
}
