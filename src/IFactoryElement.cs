/// <summary>
/// Factory that outputs a new element and returns a bool success flag.
/// </summary>
public interface IFactoryElement<T>
{
    bool CreateElement(out T elem);
}
