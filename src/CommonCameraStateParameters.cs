using System;
using UnityEngine;

[Serializable]
public class CommonCameraStateParameters {
    /// <summary>Для ротации камеры по Pivot-у, объект куда идёт перпендикуляр центра экрана</summary>
    public Vector3Info PivotPositionInfo;
    /// <summary>Для ротации камеры относительно Pivot-а</summary>
    public QuaternionInfo PivotRotationInfo;

    /// <summary>Для зума/дистанции камеры от Pivot-а</summary>
    public Vector3Info CameraPositionInfo;
    /// <summary>В базовом состоянии пустая, по прежнему устанавливается в Camera-у, но этот параметр на всякий</summary>
    public QuaternionInfo CameraRotationInfo;

    /// <summary>Сдвиг корня</summary>
    public Vector3Info RootPositionInfo;
    /// <summary>Для ограничения поворотов объекта камеры, отличается от крайних состояний Pivot и Camera</summary>
    public QuaternionInfo RootRotationInfo;

    /// <summary>Для ограничения крайних точек</summary>
    public Vector3Range AnglesRange;

    /// <summary>По каким осям вращаем камеру</summary>
    public UnityEngine.Vector3Int UseAxis;

    /// <summary>Плавность передвижения камеры</summary>
    public float SmoothMoveSpeed = 0.5f;
    /// <summary>Плавность поворота камеры</summary>
    public float SmoothTurnSpeed = 0.1f;

    /// <summary>Скорость повота</summary>
    public float TurnSpeed = 45f;

    /// <summary>Параметры, но не Unity-шные, а именно, своими нужными определёнными, для моей красивой игры</summary>
    public CameraParameters CameraParameters;

    public bool UseX { get { return UseAxis.x != 0; } }
    public bool UseY { get { return UseAxis.y != 0; } }
    public bool UseZ { get { return UseAxis.z != 0; } }

    public FloatRange RangeX { get { return new FloatRange () { Min = AnglesRange.Min.x, Max = AnglesRange.Max.x }; } }
    public FloatRange RangeY { get { return new FloatRange () { Min = AnglesRange.Min.y, Max = AnglesRange.Max.y }; } }
    public FloatRange RangeZ { get { return new FloatRange () { Min = AnglesRange.Min.z, Max = AnglesRange.Max.z }; } }
}
