/// <summary>
/// Exposes a key of type T.
/// </summary>
public interface IGetKey<T>
{
    T Key { get; }
}
