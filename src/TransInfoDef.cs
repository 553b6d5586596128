/*
 * Value holders for camera settings that keep a default, a current value, a correction and a
 * target, with helpers to reset them from the default. Vector3Info eases Cur toward Target each
 * frame by SmoothSpeed times delta time. QuaternionInfo keeps a default rotation together with a
 * Vector3Info of its Euler angles. Callers set Target and then call Update once per frame.
 */
using System;
using UnityEngine;

public class SerializeTransInfo<T>
{
    /// <summary>
    /// デフォルト値
    /// </summary>
    public T Def;
    /// <summary>
    /// 値が外部から代入される可能性がある場合
    /// </summary>
    [NonSerialized]
    /// <summary>
    /// 現在値（Update内で楽に変更したい）
    /// </summary>
    public T Cur;
    /// <summary>
    /// Curにかかる補正値
    /// </summary>
    [NonSerialized]
    public T Next;
    /// <summary>
    /// 最終目標値
    /// </summary>
    [NonSerialized]
    public T Target;

    /// <summary>
    /// Fraction per second used by Vector3Info.Update; 0 or a negative value makes Cur jump
    /// straight to Target.
    /// </summary>
    public float SmoothSpeed;

    public void SetCurrentDefault()
    {
        Cur = Def;
    }

    public void SetTargetDefault()
    {
        Target = Def;
    }

    public void SetFullDefault()
    {
        SetFull(Def);
    }

    /// <summary>
    /// 代入しやすいように
    /// </summary>
    /// <param name="targ"></param>
    public void SetFull(T targ)
    {
        // Cur, Target and Next all take the same value, so any smoothing toward Target stops at
        // once.
        Cur = Target = Next = targ;
    }
}

/// <summary>
/// Adds optional lower and upper bounds; Update in this file reads neither the flags nor the
/// limits.
/// </summary>
public class InfoWithLimited<T> : SerializeTransInfo<T>
{
    /// <summary>
    /// 下限制約
    /// </summary>
    public bool UseDownLimit;
    public T DownLimit;
    /// <summary>
    /// 上限制約
    /// </summary>
    public bool UseUpLimit;
    public T UpLimit;
}

public class NonSerializeTransInfo<T>
{
    /// <summary>
    /// デフォルト値
    /// </summary>
    [NonSerialized]
    public T Def;
    /// <summary>
    /// 現在値（Update内で楽に変更したい）
    /// </summary>
    [NonSerialized]
    public T Cur;
    /// <summary>
    /// Curにかかる補正値
    /// </summary>
    [NonSerialized]
    public T Next;
    /// <summary>
    /// 最終目標値
    /// </summary>
    [NonSerialized]
    public T Target;

    public void SetCurrentDefault()
    {
        Cur = Def;
    }

    public void SetTargetDefault()
    {
        Target = Def;
    }

    public void SetFullDefault()
    {
        SetFull(Def);
    }

    public void SetFull(T targ)
    {
        Cur = Target = Next = targ;
    }
}

[Serializable]
public class Vector3Info : InfoWithLimited<Vector3>
{
    /// <summary>
    /// Unity's serializer needs a parameterless constructor; this one delegates with Vector3.zero
    /// as the default.
    /// </summary>
    public Vector3Info() : this(default(Vector3)) { }

    public Vector3Info(Vector3 def)
    {
        Def = def;
    }

    /// <summary>
    /// Example: SmoothSpeed 5 at deltaTime 0.02 gives speed 0.1, so Cur covers 10% of the remaining
    /// gap this frame. A speed of 0 or less, or 1 or more (a long frame), sets Cur to Target
    /// exactly.
    /// </summary>
    public Vector3 Update(float deltaTime)
    {
        float speed = SmoothSpeed * deltaTime;

        if (speed > 0 && speed < 1)
        {
            Cur = Vector3.Lerp(Cur, Target, speed);
        }
        else
        {
            Cur = Target;
        }

        return Cur;
    }
}

[Serializable]
public class QuaternionInfo : NonSerializeTransInfo<Quaternion>
{
    public Vector3Info EulersInfo;

    public QuaternionInfo() : this(Quaternion.identity) { }

    public QuaternionInfo(Quaternion def)
    {
        // The Euler info starts from the rotation's eulerAngles, so both views share the same
        // default.
        EulersInfo = new Vector3Info(def.eulerAngles);
        Def = def;
    }

    public QuaternionInfo(Vector3 defEulers)
    {
        EulersInfo = new Vector3Info(defEulers);
        Def = Quaternion.Euler(defEulers);
    }
}
