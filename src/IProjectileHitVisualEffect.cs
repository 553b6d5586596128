/*
 * Exposes a ProjectileHitEffect type and whether visual hit effects are allowed.
 */
using UnityEngine;

public interface IProjectileHitVisualEffect
{
    ProjectileHitEffect Type { get; }

    bool CanVisualEffects { get; }
}
