/*
 * Null-safe player checks for GameObjects and Transforms, plus teleport helpers that forward from
 * a CharacterInfo to the GameObject overloads and log an error for a null character.
 */
using UnityEngine;

public static class CharacterExtensions
{
    public static bool IsPlayer(this GameObject go)
    {
        // Null and a missing CharacterInfo both count as not a player.
        if (go == null) return false;
        var character = go.GetComponent<CharacterInfo>();
        return character != null && character.IsPlayer;
    }
    public static bool IsPlayer(this Transform tf)
    {
        if (tf == null) return false;
        var character = tf.gameObject.GetComponent<CharacterInfo>();
        return character != null && character.IsPlayer;
    }

    /// <summary>
    /// The message is the type name followed by the given text.
    /// </summary>
    private static void Error(string name = " Error")
    { Debug.LogError(typeof(CharacterExtensions) + name); }

    /// <summary>
    /// this.OnSurface
    /// </summary>
    public static void TeleportOnSurface(this CharacterInfo character, Transform target,
        bool gameObjectReactive = false, float heightForRaycast = 20f)
    {
        // The raycast height defaults to 20 and is passed through unchanged.
        if (character != null)
            character.gameObject.TeleportOnSurface(target, gameObjectReactive, heightForRaycast);
        else Error();
    }

    /// <summary>
    /// this.Fixed
    /// </summary>
    public static void TeleportFixed(this CharacterInfo character, Transform target,
        bool gameObjectReactive = false)
    {
        if (character != null)
            character.gameObject.TeleportFixed(target, gameObjectReactive);
        else Error();
    }
}
