/*
 * A pair of float limits, for example the allowed camera angles on one axis.
 */
using System;

[Serializable]
public struct FloatRange
{
    public float Min;
    public float Max;
}
