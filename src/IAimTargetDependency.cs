/// <summary>
/// Получатель цели прицеливания игрока.
/// </summary>
public interface IAimTargetDependency : ITargetDependency<TargetInfo>
{
}
