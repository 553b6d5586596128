/// <summary>
/// Takes back an element of type T2 through Return.
/// </summary>
public interface IReturnElementByID<T1, T2>
{
    void Return(T2 elem);
}
