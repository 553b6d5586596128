using UnityEngine;

/// <summary>
/// Снаряд из пула: запускается из точки pos в направлении dir с данными выстрела.
/// </summary>
public interface IProjectile
{
    void Set(ref Vector3 pos, ref Vector3 dir, ref ProjectileData data);

    ProjectileData GetData { get; }
}
