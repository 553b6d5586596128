/// <summary>
/// Tries to get an element by key, returning a bool and the element.
/// </summary>
public interface ITryGetObjectByKey<Key, Return>
{
    bool TryGet(Key key, out Return elem);
}
