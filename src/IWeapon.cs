/// <summary>
/// Weapon initialized with a GlobalWeapon, exposing its ready and attack states as integers.
/// </summary>
public interface IWeapon:IInitWeapon<GlobalWeapon>
{
    int IsReady { get; }
    int IsAttack { get; }
}
