/*
 * Transform-like contract for world and local position and rotation, a forward vector, and paired
 * calls that set or get position and rotation together.
 */
using UnityEngine;

public interface IStation
{
    // 获得节点的世界坐标位置
    Vector3 position { get; set; }
    // 获得节点的世界坐标系下的旋转量
    Quaternion rotation { get; set; }
    // 相对于父游戏对象的坐标位置
    Vector3 localPosition { get; set; }
    // 相对于父游戏对象的旋转量
    Quaternion localRotation { get; set; }
    // 获得节点世界坐标朝向向量
    Vector3 forward { get; set; }

    void SetPositionAndRotation(Vector3 pos, Quaternion rot);

    /// <summary>
    /// Outputs both world values through out parameters in a single call.
    /// </summary>
    void GetPositionAndRotation(out Vector3 pos, out Quaternion rot);

    void SetLocalPositionAndRotation(Vector3 pos, Quaternion rot);

    void GetLocalPositionAndRotation(out Vector3 pos, out Quaternion rot);
}
