/*
 * Reflection-based extension methods that copy one component's public members onto another
 * component of the same runtime type. They can also add a new component to a GameObject and fill
 * it from an existing one.
 */
using System;
using UnityEngine;

public static class ComponentHelper
{
    /// <summary>
    /// Function for copying all the properties and members of one script into another script.
    /// This function is just for the exists same type scripts,for the different type scripts,you needs to use “AddComponent<>()”
    /// 
    /// Use example: add one script to a GameObject, and add some number to the script, and then add the same script to another GameObject by CopyOf
    /// </summary>
    public static T GetCopyOf<T>(this Component comp, T other) where T : Component
    {
        Type type = comp.GetType();
        if (type != other.GetType()) return null; // type mis-match
        // DeclaredOnly limits copying to public instance members declared on the exact runtime
        // type, so inherited members and private serialized fields are left as they are.
        System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Default | System.Reflection.BindingFlags.DeclaredOnly;
        System.Reflection.PropertyInfo[] pinfos = type.GetProperties(flags);
        foreach (var pinfo in pinfos)
        {
            if (pinfo.CanWrite)
            {
                try
                {
                    pinfo.SetValue(comp, pinfo.GetValue(other, null), null);
                }
                catch { } // In case of NotImplementedException being thrown. For some reason specifying that exception didn't seem to catch it, so I didn't catch anything specific.
            }
        }
        // Fields are copied without a try block, so an exception here reaches the caller.
        System.Reflection.FieldInfo[] finfos = type.GetFields(flags);
        foreach (var finfo in finfos)
        {
            finfo.SetValue(comp, finfo.GetValue(other));
        }
        return comp as T;
    }
   
    /// <summary>
    /// Add copy of component
    /// </summary>
    public static T AddComponent<T>(this GameObject go, T toAdd) where T : Component
    {
        // AddComponent<T> adds the static type T. If toAdd's runtime type is a subclass of T,
        // GetCopyOf returns null, while the new component stays on the GameObject.
        return go.AddComponent<T>().GetCopyOf(toAdd);
    }

 
}
