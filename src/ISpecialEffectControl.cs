/// <summary>
/// Registers special effects with a bool result and unregisters them.
/// </summary>
public interface ISpecialEffectControl
{
    bool Register(ISpecialEffect effect);

    void UnRegister(ISpecialEffect effect);
}
