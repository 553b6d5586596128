/// <summary>
/// Спецэффект, которым управляет ISpecialEffectControl.
/// </summary>
public interface ISpecialEffect
{
    TypeSpecialEffect Type { get; }
}
