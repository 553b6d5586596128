/// <summary>
/// Special effect kinds: audio or particle.
/// </summary>
public enum TypeSpecialEffect
{
    Audio,
    Particle
}
