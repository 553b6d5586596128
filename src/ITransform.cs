using UnityEngine;

/// <summary>
/// Реперная точка в виде Transform (точка выстрела, цель камеры, слушатель звука)
/// </summary>
public interface ITransform : IPoint<Transform>
{
}
