/// <summary>
/// Two read-write damage flags, Immortal and Invulnerable.
/// </summary>
public interface IDamageMisc
{
    bool Immortal { get; set; }

    bool Invulnerable { get; set; }
}
