using UnityEngine;

/// <summary>
/// Реперная точка
/// </summary>
/// <typeparam name="T">Тип выходных данных</typeparam>
public interface IPoint<T>
{
    void GetInfo(out Vector3 pos, out Quaternion rot, bool isWorld = true);

    T GetPoint();
}
