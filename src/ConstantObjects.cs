/*
 * Resolves named scene objects used as parents, creating and caching them when needed.
 * GetGlobalObject turns a name, or a fallback for an empty one, into a Transform. It checks the
 * static cache, then searches the scene, then creates a new root object, and it stores the result
 * under that name. The SetParent extension sends any Transform through this lookup.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ConstantObjects
{
    public const string ROOT_INTERACTIVE = "ROOT_INTERACTIVE";

    public const string ROOT_NPC = "ROOT_NPC";

	public const string ROOT_VEHICLES = "ROOT_VEHICLES";

    public const string ROOT_HIT_EFFECTS = "ROOT_HIT_EFFECTS";

    public const string ROOT_PROJECTILES = "ROOT_PROJECTILES";

    public const string ROOT_CONTROLLERS = "CONTROLLERS";
    public const string ROOT_CONTROLLERS_MISC = "CONTROLLERS/MISC";
    public const string ROOT_CONTROLLERS_GAME_MISC = "CONTROLLERS/GAME/MISC";

    /// <summary>
    /// With _defaultParent true, a null or empty name parents to CONTROLLERS/GAME/MISC. The true
    /// passed on keeps the world position, rotation and scale.
    /// </summary>
    public static void SetParent(this Transform tf, string name, bool _defaultParent = true)
    {
        tf.SetParent(GetGlobalObject(name, _defaultParent), true);
    }

    public static Transform GetGlobalObject(string name, bool _defaultObject = false)
    {
        // Without the default flag, an empty name is replaced by an error-text name, so an object
        // carrying that text is found or created instead of returning null.
        if (string.IsNullOrEmpty(name))
        {
            if (_defaultObject)
            {
                name = ROOT_CONTROLLERS_GAME_MISC;
            }
            else
            {
                name = typeof(ConstantObjects) + " error: Name is null";
            }
        }

        GameObject go;
        // A cached object that was destroyed compares equal to null under Unity's overloaded ==,
        // so it is looked up again.
        if (!cache.TryGetValue(name,out go) || go == null)
        {
            string[] totalParents = name.Split('/');
            go = GameObject.Find(name);

            if (go != null)
            {
                Transform iterTF = go.transform;
                // Walks the remaining path segments below the found object. If a segment is
                // missing, the walk stops and the object GameObject.Find returned is kept.
                for (int i = 1; i < totalParents.Length; i++)
                {
                    iterTF = iterTF.Find(totalParents[i]);
                    if (iterTF == null)
                    {
                        break;
                    }
                }

                if (iterTF != null)
                {
                    go = iterTF.gameObject;
                }
            }

            if (go == null)
            {
                // Nothing was found, so a new root object is created, named with the whole string
                // including slashes.
                go = new GameObject(name);
            }

            cache[name] = go;
        }
        
        return go.transform;
    }
    private static Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>(10);

} // End class
