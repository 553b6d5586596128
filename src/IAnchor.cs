using UnityEngine;

/// <summary>
/// Точки крепления объектов (оружия, одежды) по номеру слота
/// </summary>
public interface IAnchor
{
    /// <summary>
    /// Transform слота, или null если такого нет
    /// </summary>
    Transform GetAnchor(int slot);
}
