/*
 * Defines a numeric range for subclasses, testing floats against the interval from From
 * (exclusive) to TO (inclusive) and leaving progress and completion messages to them.
 */
using UnityEngine;
/// <summary>
/// 抽象描述一个范围值
/// </summary>

public abstract class RangeValue
{
    public float From;
    public float TO;
    public bool Complete;

    public bool CheckValueIn(float value)
    {
        // With From 0 and TO 10, 10 counts as inside but 0 does not.
        return value > From && value <= TO;
    }
    //检测值是不是大于本区间
    public bool CheckValueGreat(float value)
    {
        // A value equal to TO passes here and in CheckValueIn.
        return value > From && value >= TO;
    }
    //返回进度提示消息
    public abstract string GetMessage();
    //返回完成提示消息
    public abstract string GetOverMessage();
}
