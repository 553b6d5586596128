/// <summary>
/// Initializes a weapon with its IOwner and weapon info of type T.
/// </summary>
public interface IInitWeapon<T>
{
    void Initialize(IOwner owner,T wInfo);
}
