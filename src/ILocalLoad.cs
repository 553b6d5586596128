/// <summary>
/// Local load by key that falls back to a default value, plus deletion of an entry.
/// </summary>
public interface ILocalLoad<T1, T2>
{
    T2 Get(T1 key, T2 defaultValue);
    void DeleteElement(T1 key);
}
