/// <summary>
/// Attack kinds: strike or shoot.
/// </summary>
public enum TypeAttack
{
    Strike,
    Shoot
}
