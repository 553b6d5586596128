/*
 * FindExclusiveObject fills an inspector reference that was left empty: it looks first in the
 * owner's own hierarchy (inactive children included), then in the loaded scene. A reference that
 * is already set is kept. It is used from the Validate overrides of the singletons and panels.
 */
using UnityEngine;

public static class ComponentExtensions
{
    /// <summary>
    /// Заполняет пустую ссылку объектом из иерархии владельца или, если там нет, из сцены.
    /// Возвращает true, если ссылка заполнена.
    /// </summary>
    public static bool FindExclusiveObject<T>(this Component owner, ref T field) where T : Object
    {
        if (field != null)
            return true;

        if (owner != null)
            field = owner.GetComponentInChildren<T>(true);

        if (field == null)
        {
            T[] found = Object.FindObjectsOfType<T>();
            if (found != null && found.Length > 0)
            {
                // The object is meant to be the only one of its type; with several the first wins.
                if (found.Length > 1)
                    Debug.LogWarning("FindExclusiveObject: " + found.Length + " objects of type " + typeof(T).Name + ", the first is used");
                field = found[0];
            }
        }

        return field != null;
    }
}
