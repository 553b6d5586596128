/// <summary>
/// Default effect kinds: damage or force.
/// </summary>
public enum TypeDefaultEffect
{
    Damage,
    Force
}
