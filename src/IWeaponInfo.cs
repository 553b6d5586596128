/// <summary>
/// Weapon info with identifier, type and subtype, plus attack time.
/// </summary>
public interface IWeaponInfo:IIdentifier,IType,ISubType
{
    float AttackTime { get; }
}
