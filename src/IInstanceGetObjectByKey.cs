/// <summary>
/// Returns an instance of Return for the given key.
/// </summary>
public interface IInstanceGetObjectByKey<Key, Return>
{
    Return Get(Key key);
}
