using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Класс парсер для различных типов данных
/// </summary>
public class DataParser
{
    /// <summary>
    /// Деливер по умолчанию между данными и каждым элементом списка
    /// </summary>
    public const char DefSprtBetweenValues = '|';

    /// <summary>
    /// Деливер по умолчанию между элементами списка
    /// </summary>
    public const char DefSprtBetweenListValues = ',';

    /// <summary>
    /// Деливер по умолчанию между ключом|значеним
    /// </summary>
    public const char DefSprtBetweenKeyValue = '=';

    /// <summary>
    /// Был пример следующих типов:
    /// <para><int - int - List(int)></para>
    /// <para><int - string - List(string)></para>
    /// <para><float - int - List(int)></para>
    /// и так далее, подставляя тип данных в каждый параметр <typeparamref name="T1"/> || <typeparamref name="T2"/>.
    /// Поддерживаемые типы: <para>int || float || double || long || string.</para>
    /// </summary>
    public static Dictionary<T1, List<T2>> ConvertStringTo_T_TList_Dictionary<T1, T2>
                                        (ref string inputString,
                                        char separateBetweenListValues = DefSprtBetweenListValues,
                                        char separateBetweenKey_Value = DefSprtBetweenKeyValue,
                                        char separateBetweenValues = DefSprtBetweenValues)
    {
        Dictionary<T1, List<T2>> retDict = new Dictionary<T1, List<T2>>();
        if (!String.IsNullOrEmpty(inputString))
        {
            string[] massStr = inputString.Split(separateBetweenValues);
            string[] tempData;

            foreach (string data in massStr)
            {
                // Если существует (более одного символа): КЛЮЧ + ЗНАЧЕНИЕ
                tempData = data.Split(separateBetweenKey_Value);
                if (tempData.Length != 2)
                {
                    EditorDebugError.AnyError(typeof(DataParser), "record(key=value) is null", false);
                    continue;
                }

                // Остался только один символ, поэтому входная строка пустая
                if (String.IsNullOrEmpty(tempData[1]))
                {
                    continue;
                }

                T1 key = default(T1);
                if (StrToTemplate(tempData[0], ref key))
                {
                    // Ключ такого типа не должен повторяться
                    if (retDict.ContainsKey(key)) 
                    {
                        continue;
                    }
                    
                    string[] arrT2Str = tempData[1].Split(separateBetweenListValues);
                    int count = arrT2Str.Length;
                    if(count == 0)
                    {
                        continue;
                    }
                    List<T2> mass = new List<T2>(count);
                    retDict.Add(key, mass);
                    T2 temp;
                    for (int i = 0; i < count; i++)
                    {
                        temp = default(T2);
                        if (StrToTemplate(arrT2Str[i], ref temp, CultureInfo.InvariantCulture))
                        {
                            mass.Add(temp);
                        }
                    }
                }
            }
        }
        return retDict;
    }

    /// <summary>
    /// Была пример следующих типов:
    /// <para>int - int - List(int)</para>
    /// <para>int - string - List(string)</para>
    /// <para>float - int - List(int)</para>
    /// и так далее, подставляя тип данных в каждый параметр <typeparam name="T1"/> || <typeparam name="T2"/>.
    /// Поддерживаемые типы: <para>int || float || double || long || string.</para>
    /// </summary>
    public static string Convert_T_TList_DictionaryToString<T1, T2>(Dictionary<T1, List<T2>> innerDict,
                                               char separateBetweenListValues = DefSprtBetweenListValues,
                                               char separateBetweenKey_Value = DefSprtBetweenKeyValue,
                                               char separateBetweenValues = DefSprtBetweenValues)
    {
        if (innerDict != null && innerDict.Count != 0)
        {
            StringBuilder str = new StringBuilder();
            List<T2> massData;
            foreach (T1 key in innerDict.Keys)
            {
                str.Append(key);
                str.Append(separateBetweenKey_Value);
                massData = innerDict[key];
                foreach (T2 value in massData)
                {
                    str.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
                    str.Append(separateBetweenListValues);
                }
                if (massData.Count > 0)
                {
                    str.Remove(str.Length - 1, 1);
                }
                
                str.Append(separateBetweenValues);
            }
            str.Remove(str.Length - 1, 1);
            return str.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// Преобразовать массив в строку.
    /// Поддерживаемые типы: <para>int || float || double || long || string.</para>
    /// </summary>
    public static string Convert_T_ArrayToString<T>(T[] incomeMass,
                                                    char separateBetweenValues = DefSprtBetweenValues)
    {
        if (incomeMass != null && incomeMass.Length != 0)
        {
            StringBuilder str = new StringBuilder();
            for (int numb = 0; numb < incomeMass.Length; numb++)
            {
                str.Append(incomeMass[numb]);
                str.Append(separateBetweenValues);
            }
            str.Remove(str.Length - 1, 1);
            return str.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// Была пример следующих типов:
    /// <para>int  - массив 1</para>
    /// <para>int  - массив 2</para>
    /// <para>int  - массив 3</para>
    /// и так далее, подставляя тип данных в каждый параметр <typeparam name="T"/> || <typeparam name="T2"/>.
    /// Поддерживаемые типы: <para>int || float || double || long || string.</para>
    /// </summary>
    public static T[] ConvertStringTo_T_Array<T>(ref string inputString,
                                                 char separateBetweenValues = DefSprtBetweenValues)
    {
        if (!String.IsNullOrEmpty(inputString))
        {
            string[] tempData = inputString.Split(separateBetweenValues);
            T[] outData = new T[tempData.Length];
            T temp;
            {
                for (int i = 0; i < tempData.Length; i++)
                {
                    temp = default(T);
                    StrToTemplate(tempData[i], ref temp);
                    outData[i] = temp;
                }
            }
            return outData;
        }
        return new T[0];
    }

    /// <summary>
    /// Поддерживаемые типы: <para>int || float || double || long || string.</para>
    /// </summary>
    public static int StrToInt(string arg0, int arg1)
    {
        int temp;
        return int.TryParse(arg0, out temp) ? temp : arg1;
    }

    /// <summary>
    /// Поддерживаемые типы: <para>int || float || double || long || string.</para>
    /// </summary>
    public static float StrToFloat(string arg0, float arg1)
    {
        float temp;
        return float.TryParse(arg0, out temp) ? temp : arg1;
    }

    /// <summary>
    /// Поддерживаемые типы: <para>int || float || double || long || string.</para>
    /// </summary>
    public static long StrToLong(string arg0, long arg1)
    {
        long temp;
        return long.TryParse(arg0, out temp) ? temp : arg1;
    }

    /// <summary>
    /// Поддерживаемые типы: <para>int || float || double || long || string.</para>
    /// A float or double is read in the given culture, by default the current one.
    /// </summary>
    public static bool StrToTemplate<T>(string arg0, ref T arg1, IFormatProvider provider = null)
    {
        if (String.IsNullOrEmpty(arg0))
        {
            return false;
        }
        if (typeof(T) == typeof(int))
        {
            int temp;
            if (Int32.TryParse(arg0, out temp))
            {
                arg1 = (T)(object)temp;
                return true;
            }
        }
        else if (typeof(T) == typeof(float))
        {
            float temp;
            if (float.TryParse(arg0, NumberStyles.Float | NumberStyles.AllowThousands, provider, out temp))
            {
                arg1 = (T)(object)temp;
                return true;
            }
        }
        else if (typeof(T) == typeof(long))
        {
            long temp;
            if (long.TryParse(arg0, out temp))
            {
                arg1 = (T)(object)temp;
                return true;
            }
        }
        else if (typeof(T) == typeof(string))
        {
            if (!string.IsNullOrEmpty(arg0))
            {
                arg1 = (T)(object)arg0;
                return true;
            }
        }
        else if (typeof(T) == typeof(double))
        {
            double temp;
            if (double.TryParse(arg0, NumberStyles.Float | NumberStyles.AllowThousands, provider, out temp))
            {
                arg1 = (T)(object)temp;
                return true;
            }
        }
        else if (typeof(T) == typeof(byte))
        {
            byte temp;
            if (byte.TryParse(arg0, out temp))
            {
                arg1 = (T)(object)temp;
                return true;
            }
        }
        else
        {
            return false;
        }
        return false;
    }

    private static bool AddToDict<T1, T2>
        (Dictionary<T1, T2> dict, string key, string value)
    {
        T1 t1 = default(T1);
        if (StrToTemplate(key, ref t1) && !dict.ContainsKey(t1))
        {
            T2 t2 = default(T2);
            if (StrToTemplate(value, ref t2))
            {
                dict.Add(t1, t2);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Была пример следующих типов:
    /// <para>int - int</para>
    /// <para>int - string</para>
    /// <para>float - int</para>
    /// и так далее, подставляя тип данных в каждый параметр <typeparam name="T"/> || <typeparam name="T2"/>.
    /// Поддерживаемые типы: <para>int || float || double || long || string.</para>
    /// </summary>
    public static Dictionary<T1, T2> ConvertStringTo_T_T_Dictionary<T1, T2>
        (string inputString, char separateBetweenKey_Value = DefSprtBetweenKeyValue, char separateBetweenValues = DefSprtBetweenValues)
    {
        Dictionary<T1, T2> retDict = new Dictionary<T1, T2>();
        if (!String.IsNullOrEmpty(inputString))
        {
            string[] massDict = inputString.Split(separateBetweenValues);
            string[] tempData;

            foreach (string dict in massDict)
            {
                tempData = dict.Split(separateBetweenKey_Value);

                if (tempData.Length != 2)
                {
                    EditorDebugError.AnyError(typeof(DataParser), "record(key=value) is null", false);
                    continue;
                }
                // Распознаём ключ-значение на нужном типе данных
                if (!AddToDict(retDict, tempData[0], tempData[1]))
                {
                    EditorDebugError.AnyError(typeof(DataParser),
                                                "record(key=value) is BAD", false);
                }
            }
        }
        return retDict;
    }

    /// <summary>
    /// Была пример следующих типов:
    /// <para>int - int</para>
    /// <para>int - string</para>
    /// <para>float - int</para>
    /// и так далее, подставляя тип данных в каждый параметр <typeparam name="T"/> || <typeparam name="T2"/>.
    /// Поддерживаемые типы: <para>int || float || double || long || string.</para>
    /// </summary>
    public static string Convert_T_T_DictionaryToString<T1, T2>(Dictionary<T1, T2> innerDict,
                                                          char separateBetweenKey_Value = DefSprtBetweenKeyValue,
                                                          char separateBetweenValues = DefSprtBetweenValues)
    {
        if (innerDict != null && innerDict.Count != 0)
        {
            StringBuilder str = new StringBuilder(100);
            foreach (T1 key in innerDict.Keys)
            {
                str.Append(key);
                str.Append(separateBetweenKey_Value);
                str.Append(innerDict[key]);
                str.Append(separateBetweenValues);
            }
            str.Remove(str.Length - 1, 1);
            return str.ToString();
        }
        return string.Empty; 
    }

    /// <summary>
    /// Была пример следующих типов:
    /// <para>int - int</para>
    /// <para>int - string</para>
    /// <para>float - int</para>
    /// и так далее, подставляя тип данных в каждый параметр <typeparam name="T"/> || <typeparam name="T2"/>.
    /// Поддерживаемые типы: <para>int || float || double || long || string.</para>
    /// </summary>
    public static byte[] Convert_T_T_DictionaryTo_byte_Array<T1, T2>
                            (Dictionary<T1, T2> innerDict, char separateBetweenKey_Value = DefSprtBetweenKeyValue,
                              char separateBetweenValues = DefSprtBetweenValues)
    {
        return Encoding.UTF8.GetBytes(Convert_T_T_DictionaryToString(innerDict, separateBetweenKey_Value, separateBetweenValues));
    }

    /// <summary>
    /// Была пример следующих типов:
    /// <para>int - int</para>
    /// <para>int - string</para>
    /// <para>float - int</para>
    /// и так далее, подставляя тип данных в каждый параметр <typeparam name="T"/> || <typeparam name="T2"/>.
    /// Поддерживаемые типы: <para>int || float || double || long || string.</para>
    /// </summary>
    public static Dictionary<T1, T2> Convert_byte_ArrayTo_T_T_Dictionary<T1, T2>
                    (byte[] inMassByte, char separateBetweenKey_Value = DefSprtBetweenKeyValue, char separateBetweenValues = DefSprtBetweenValues)
    {
        string str;
        if (inMassByte != null && inMassByte.Length != 0)
        {
            str = Encoding.UTF8.GetString(inMassByte);
        }
        else
        {
            str = string.Empty;
        }
        return ConvertStringTo_T_T_Dictionary<T1, T2>(str, separateBetweenKey_Value, separateBetweenValues);
    }

    public static byte[] StringToMassByte(ref string inStr)
    {
        return Encoding.UTF8.GetBytes(inStr.ToString());
    }

    public static string MassByteToString(byte[] inMassByte)
    {
        return Encoding.UTF8.GetString(inMassByte);
    }
}
