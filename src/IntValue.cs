/*
 * Serializable integer stat whose Set keeps Value between Min and Max.
 */
using System;
using UnityEngine;

[Serializable]
public struct IntValue
{
    public int Value;
    public int Max;
    public int Min;

    /// <summary>
    /// Returns 0 instead of dividing when Max is zero or negative. For example, Value 3 with Max 12
    /// gives 0.25.
    /// </summary>
    public float RatioValueMax { get { return Max < 0.00001f ? 0 : (float)Value / (float)Max; } }
    public bool IsMax { get { return Value == Max; } }

    public void Set(int value)
    {
        if (value < Min) value = Min;
        else if (value > Max) value = Max;
        Value = value;
    }

    public bool Set(ref IntValue info)
    {
        var value = info.Value;
        // Reports a change if any field differs, then clamps the incoming value to the new bounds.
        // For example, Value 15 with Max 10 stores 10.
        var changed = value != Value || info.Max != Max || info.Min != Min;
        if (changed)
        {
            Max = info.Max;
            Min = info.Min;
            Set(value);
        }
        return changed;
    }
}
