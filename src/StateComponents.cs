/*
 * Holds the camera rig that every camera state shares: root, pivot and camera stations plus the
 * Camera itself. Its helpers ease a Vector3Info and write the result into one station's local or
 * world position.
 */
using System;
using UnityEngine;

[Serializable]
public class StateComponents
{
    /// <summary>
    /// カメラの親になるオブジェクト
    /// </summary>
    public MonoWrapTransformToStationingWithRules RootStation;
    /// <summary>
    /// カメラの現在地
    /// </summary>
    public MonoWrapTransformToStationingWithRules PivotStation;
    public MonoWrapTransformToStationingWithRules CameraStation;
    /// <summary>
    /// カメラ
    /// </summary>
    public Camera Camera;

    /// <summary>
    /// Each call advances info's smoothing by deltaTime, so call it once per frame per info; a
    /// second call in the same frame eases twice. Space.Self writes localPosition and Space.World
    /// writes world position.
    /// </summary>
    protected void UpdateStation(MonoWrapStationing station, Vector3Info info, float deltaTime, Space space)
    {
        if (space == Space.Self)
        {
            station.localPosition = info.Update(deltaTime);
        }
        else
        {
            station.position = info.Update(deltaTime);
        }
    }

    /// <summary>
    /// 更新前に値を代入、Updateの最後で
    /// RootStation.ManualUpdate(space, rotation);
    /// </summary>
    /// <param name="deltaTime"></param>
    public void UpdateRootStation(Vector3Info info, float deltaTime, Space space = Space.Self)
    {
        UpdateStation(RootStation, info, deltaTime, space);
    }

    public void UpdatePivotStation(Vector3Info info, float deltaTime, Space space = Space.Self)
    {
        UpdateStation(PivotStation, info, deltaTime, space);
    }

    public void UpdateCameraStation(Vector3Info info, float deltaTime, Space space = Space.Self)
    {
        UpdateStation(CameraStation, info, deltaTime, space);
    }
}
