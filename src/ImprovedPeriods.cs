/*
 * Splits a time line into periods by ascending boundaries and names the period a value falls
 * in, for analytics. With boundaries {2, 5, 10}: 1 is "0-2", 3 is "2-5", 7 is "5-10" and 12 is
 * "More 10" (the same wording as the analytics ranges). A value on a boundary belongs to the
 * period that ends there (2 is "0-2").
 */
using System;
using System.Globalization;

public class ImprovedPeriods
{
    private readonly float[] m_Periods;
    private readonly string[] m_Names;

    public ImprovedPeriods(float[] periods)
    {
        m_Periods = periods == null ? new float[0] : (float[])periods.Clone();
        Array.Sort(m_Periods);
        // One name per period plus the open one after the last boundary, built once.
        m_Names = new string[m_Periods.Length + 1];
        for (int i = 0; i < m_Names.Length; i++)
        {
            m_Names[i] = i < m_Periods.Length
                ? PeriodString(i == 0 ? 0f : m_Periods[i - 1], m_Periods[i], true)
                : OverString(m_Periods.Length == 0 ? 0f : m_Periods[m_Periods.Length - 1]);
        }
    }

    /// <summary>
    /// Количество границ
    /// </summary>
    public int Count { get { return m_Periods.Length; } }

    /// <summary>
    /// Граница с номером index
    /// </summary>
    public float this[int index] { get { return m_Periods[index]; } }

    /// <summary>
    /// Номер периода, в который попадает value; Count, если value больше последней границы
    /// </summary>
    public int GetIndexByValue(float value)
    {
        for (int i = 0; i < m_Periods.Length; i++)
        {
            if (value <= m_Periods[i])
                return i;
        }
        return m_Periods.Length;
    }

    public string GetStringByValue(float value)
    {
        return m_Names[GetIndexByValue(value)];
    }

    /// <summary>
    /// "from-to", or only "to" without withFrom
    /// </summary>
    public static string PeriodString(float from, float to, bool withFrom)
    {
        string end = to.ToString("0.##", CultureInfo.InvariantCulture);
        return withFrom ? from.ToString("0.##", CultureInfo.InvariantCulture) + "-" + end : end;
    }

    public static string OverString(float from)
    {
        return "More " + from.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
