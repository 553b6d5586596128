/// <summary>
/// Lets an element receive a keyed IPool with key type U and element type T.
/// </summary>
public interface IBindPoolWithElementByKey<U, T>
{
    void SetPool(IPool<U,T> pool);
}
