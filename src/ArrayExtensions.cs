/*
 * Array helpers that return a new array with one item appended or the first match removed; the
 * caller's variable is not updated, so use the result.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Класс расширений, позволяющие добавлять и удалять элементы массива
/// </summary>
public static class ArrayExtensions
{
    public static T[] Add<T>(this T[] original, T itemToAdd)
    {
        Array.Resize(ref original, original.Length + 1);
        original[original.Length - 1] = itemToAdd;
        return original;
    }
    public static T[] Remove<T>(this T[] original, T itemToRemove)
    {
        // With no match, the same array instance comes back.
        var i = Array.IndexOf(original, itemToRemove);
        if (i == -1)
            return original;

        var lst = new List<T>(original);
        lst.RemoveAt(i);
        return lst.ToArray();
    }
}
