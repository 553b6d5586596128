/// <summary>
/// Returns an instance of T.
/// </summary>
public interface IInstanceGetObject<T>
{
    T Get();
}
