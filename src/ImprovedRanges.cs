/*
 * Builds analytics ranges of type T from ascending boundaries: one range per pair of neighbours
 * and a last, open range that starts and ends at the top boundary (its message is the "over"
 * one). With {0, 1000, 5000} the ranges are 0-1000, 1000-5000 and "over 5000".
 * GetListRrangesByRange lists every range the value has entered (value above its From), so a
 * jump from 0 to 6000 reports all three at once.
 */
using System;
using System.Collections.Generic;

public class ImprovedRanges<T> where T : RangeValue, new()
{
    private readonly List<T> m_Ranges;

    public ImprovedRanges(float[] ranges)
    {
        float[] sorted = ranges == null ? new float[0] : (float[])ranges.Clone();
        Array.Sort(sorted);
        m_Ranges = new List<T>(sorted.Length);
        for (int i = 0; i + 1 < sorted.Length; i++)
        {
            m_Ranges.Add(new T { From = sorted[i], TO = sorted[i + 1] });
        }
        if (sorted.Length > 0)
        {
            float top = sorted[sorted.Length - 1];
            m_Ranges.Add(new T { From = top, TO = top });
        }
    }

    /// <summary>
    /// Последний, открытый диапазон ("больше верхней границы")
    /// </summary>
    public bool IsLast(T range)
    {
        return m_Ranges.Count > 0 && ReferenceEquals(m_Ranges[m_Ranges.Count - 1], range);
    }

    /// <summary>
    /// Добавляет в list все диапазоны, в которые value уже вошло (value больше From)
    /// </summary>
    public void GetListRrangesByRange(float value, List<T> list)
    {
        if (list == null) return;
        for (int i = 0; i < m_Ranges.Count; i++)
        {
            T range = m_Ranges[i];
            if (range.CheckValueIn(value) || range.CheckValueGreat(value))
                list.Add(range);
        }
    }
}
