/*
 * IsDestroy answers "is there nothing left to use": true for a null reference and for an object
 * the engine has destroyed (UnityEngine.Object's own null comparison covers both).
 */
using UnityEngine;

public static class UnityObjectExtensions
{
    /// <summary>
    /// Объект отсутствует или уже уничтожен
    /// </summary>
    public static bool IsDestroy(this Object obj)
    {
        return obj == null;
    }
}
