/// <summary>
/// Lookup by ID that outputs the element and returns a bool.
/// </summary>
public interface IGetElementByID<T1, T2>
{
    bool Get(T1 id, out T2 elem);
}
