/*
 * Serializable float stat whose Set keeps Value between Min and Max (the float twin of IntValue).
 * Health, armour, look sensitivity, zoom and weapon dispersion are kept in it; it is a value, so
 * handing it on copies it.
 */
using System;
using UnityEngine;

[Serializable]
public struct FloatValue
{
    public float Value;
    public float Max;
    public float Min;

    /// <summary>
    /// Value as a share of Max, counting from zero; 0 when Max is zero or negative. For example,
    /// Value 30 with Max 120 gives 0.25.
    /// </summary>
    public float RatioValueZeroMax { get { return Max < 0.00001f ? 0f : Value / Max; } }

    /// <summary>
    /// Value as a share of the Min..Max span; 0 when the span is empty. For example, Value 15 with
    /// Min 10 and Max 30 gives 0.25.
    /// </summary>
    public float RatioValueMinMax
    {
        get
        {
            float span = Max - Min;
            return span < 0.00001f ? 0f : (Value - Min) / span;
        }
    }

    public bool IsMax { get { return Value >= Max; } }

    /// <summary>Value as a share of Min..Max (0..1).</summary>
    public float Normalize()
    {
        return RatioValueMinMax;
    }

    public void Set(float value)
    {
        if (value < Min) value = Min;
        else if (value > Max) value = Max;
        Value = value;
    }

    public bool Set(ref FloatValue info)
    {
        var value = info.Value;
        // Reports a change if any field differs, then clamps the incoming value to the new bounds.
        var changed = value != Value || info.Max != Max || info.Min != Min;
        if (changed)
        {
            Max = info.Max;
            Min = info.Min;
            Set(value);
        }
        return changed;
    }

    /// <summary>
    /// How close value is to Min on the Min..Max span: 1 at Min or below, 0 at Max or above, linear
    /// between. For example, Min 1 and Max 5 give 0.5 for the value 3.
    /// </summary>
    public float ClosestClamp01(float value)
    {
        float span = Max - Min;
        if (span < 0.00001f)
            return value <= Min ? 1f : 0f;
        float t = (value - Min) / span;
        if (t < 0f) t = 0f;
        else if (t > 1f) t = 1f;
        return 1f - t;
    }

    /// <summary>
    /// True when Value is at or below percent (0..100) of the Min..Max span. For example, Value 25
    /// with Min 0 and Max 100 is at or below 30 percent.
    /// </summary>
    public bool PercentLessOrEqualValue(float percent)
    {
        return RatioValueMinMax * 100f <= percent;
    }
}
