using System;
using UnityEngine;

/// <summary>Для помощи с плавности движения и параметров</summary>
public struct CameraParametersHelper {
    CommonCameraStateParameters m_Common;
    float m_DeltaTime;
    public CameraParametersHelper (CommonCameraStateParameters param, float deltaTime) {
        m_Common = param;
        m_DeltaTime = deltaTime;
    }

    public bool IsSmoothMove { get { float delta = SmoothMoveDelta; return delta > 0f && delta < 1f; } }
    public float SmoothMoveDelta { get { return m_Common.SmoothMoveSpeed * m_DeltaTime; } }
    public bool IsSmoothTurn { get { float delta = SmoothTurnDelta; return delta > 0f && delta < 1f; } }
    public float SmoothTurnDelta { get { return m_Common.SmoothTurnSpeed * m_DeltaTime; } }

    /// <summary>Проверка на границы по X</summary>
    public float CheckLimitX (float angle) {
        FloatRange minMax = m_Common.RangeX;
        angle -= (float)Math.Floor (angle / 360) * 360;
        // До 180-и, это вверх от 0-ля
        if (angle < 180) {
            if (angle >= minMax.Min) { angle = minMax.Min; }
        } else if ((angle < (360 - minMax.Max))) {
            angle = 360 - minMax.Max;
        }
        return angle;
    }

}

/// <summary>Параметры для камеры</summary>
[Serializable]
public class CameraParameters {
    /// <summary>Какой будет минимальная дистанция до объекта, чтобы его не клипнуло от края камеры</summary>
    public float NearClip = 0.2f;
}
