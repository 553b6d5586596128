/// <summary>
/// Contract for objects that take an integer state through Bind.
/// </summary>
public interface IBind
{
    void Bind(int state);
}
