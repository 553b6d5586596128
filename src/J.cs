using UnityEngine;

/// <summary>Для получения состояния и позиции платформы</summary>
public class PositionInfo {
    /// <summary>Для состояния</summary>
    public Vector3 SmoothSpeed;
    /// <summary>Текущий, до первого вычисления target</summary>
    public Vector3Info Main = new Vector3Info ();

    /// <summary>Плавность</summary>
    public Vector3 ToLerp (float deltaTime) {
        Vector3 res = StationHelper.V3_LerpUnclampledUniqueSpeedEachAxis (Main.Cur, Main.Target, SmoothSpeed * deltaTime);
        Main.Next = res;
        return res;
    }
}

/// <summary>Вспомогательный код для станций
/// Несколько переделанных кодов с плавностью.
/// </summary>
public class StationHelper {
    public static Vector3 V3_LerpUnclampledUniqueSpeedEachAxis (Vector3 cur, Vector3 targ, Vector3 speed) {
        Vector3 res;
        if (speed.x > 0f) {
            res.x = cur.x * (1 - speed.x) + targ.x * speed.x;
        } else {
            res.x = targ.x;
        }
        if (speed.y > 0f) {
            res.y = cur.y * (1 - speed.y) + targ.y * speed.y;
        } else {
            res.y = targ.y;
        }
        if (speed.z > 0f) {
            res.z = cur.z * (1 - speed.z) + targ.z * speed.z;
        } else {
            res.z = targ.z;
        }
        return res;
    }

    /// <summary>Ограниченная плавность приближения к лимиту</summary>
    public static Quaternion Quaternion_ApproximationLerpUnclampledUniqueSpeedEachAxis (Quaternion cur, Quaternion targ, Vector4 speed, float angle) {
        Quaternion res = Quaternion_LerpUnclampledUniqueSpeedEachAxis (cur, targ, speed);
        if (Mathf.Abs (Quaternion.Angle (res, targ)) < angle) {
            res = targ;
        }
        return res;
    }

    /// <summary>Тут вроде плавность, но она не совсем работает, если очень большая разнициа между двумя кватернионами
    /// Так как нет идей, тут и осталось</summary>
    public static Quaternion Quaternion_LerpUnclampledUniqueSpeedEachAxis (Quaternion cur, Quaternion targ, Vector4 speed) {
        Vector3 curv3 = new Vector3 (cur.x, cur.y, cur.z);
        float curw = cur.w;

        Vector3 targv3 = new Vector3 (targ.x, targ.y, targ.z);
        if (curv3 == targv3) {
            return targ;
        }
        Vector3 speedv3 = new Vector3 (speed.x, speed.y, speed.z);
        float speedw = targ.w;

        var resv3 = V3_LerpUnclampledUniqueSpeedEachAxis (curv3, targv3, speedv3);
        float resw = (1 - speed.w) * curw + speed.w * speedw;

        float res = Mathf.Sqrt (resv3.sqrMagnitude + resw * resw);
        if (res > 0.00001f) {
            resv3 /= res;
            resw /= res;
        } else {
            resv3.x = resv3.y = resv3.z = 0;
            resw = 1;
        }
        return new Quaternion (resv3.x, resv3.y, resv3.z, resw);
    }
}

/// <summary>Для вращения платформы
/// по правильному нужно делать один класс с полями и интерфейсом. Выведенными параметрами позиции, ротации и скорости... 
/// и наследуемым от Platform... но параметры свои...</summary>
public class RotationInfo {
    /// <summary>Для устранения логических ошибок в связи с вычислениями. Вычислить как глобальные углы правильно
    /// чтобы можно было плавно перейти относительно вектора, например нос машины</summary>
    public Vector3 OrientedDirection;

    public Vector3 SmoothSpeed;
    public QuaternionInfo Main = new QuaternionInfo ();

    /// <summary>Плавность</summary>
    public Quaternion ToLerp (float deltaTime) {
        Vector3 _speed = SmoothSpeed * deltaTime;
        Vector4 speed = new Vector4 (_speed.x, _speed.y, _speed.z, (_speed.x + _speed.y + _speed.z) / 3);
        Quaternion res = StationHelper.Quaternion_LerpUnclampledUniqueSpeedEachAxis (Main.Cur, Main.Target, speed);
        Main.Next = res;
        return res;
    }

    /// <summary>Плавность по глобальному вектору</summary>
    public Quaternion ToOrientedLerp (float deltaTime) {
        Quaternion res = OrientedLerp (Main.Cur, Main.Target,
            SmoothSpeed * deltaTime, OrientedDirection);
        Main.Next = res;
        return res;
    }
    /// <summary>Плавность отностительно вектора</summary>
    private Quaternion OrientedLerp (Quaternion cur, Quaternion targ, Vector3 speed, Vector3 orientDir) {
        Debug.LogError ("Not Release OrientedLerp");
        return default (Quaternion);
    }
}

/// <summary>Устарело</summary>
public class J {
    public MonoWrapStationing Target;

    /// <summary>Для устранения логических ошибок в связи с вычислениями. Вычислить как глобальные углы правильно
    /// чтобы можно было плавно перейти относительно вектора, например нос машины</summary>
    public Vector3 OrientedDirection;
    public Vector3 SmoothSpeed;

    public PositionInfo PositionInfo = new PositionInfo ();
    public RotationInfo RotationInfo = new RotationInfo ();

    public Vector3 GetLerpPosition (float deltaTime) {
        return PositionInfo.ToLerp (deltaTime);
    }

    public Quaternion GetRotation (float deltaTime) {
        return RotationInfo.ToLerp (deltaTime);
    }

    public void ManualUpdate (float deltaTime) {
    }

}
