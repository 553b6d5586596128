using UnityEngine;

/// <summary>
/// Снаряд-заглушка: запуск ничего не делает.
/// </summary>
public sealed class EmptyProjectile : IProjectile
{
    private ProjectileData m_Data;

    public void Set(ref Vector3 pos, ref Vector3 dir, ref ProjectileData data)
    {
        m_Data = data;
    }

    public ProjectileData GetData { get { return m_Data; } }
}
