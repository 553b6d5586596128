/// <summary>
/// Local save that stores a value under a key, both of type T.
/// </summary>
public interface ILocalSave<T>
{
    void Set(T key, T value);
}
