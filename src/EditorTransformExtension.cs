/*
 * With IncludeInner, returns every T in the subtree, including tf's own components. Otherwise it
 * returns only components on direct children, and skips children whose own active flag is off
 * unless IncludeInactive is set.
 */
using System.Collections.Generic;
using UnityEngine;

public static class EditorTransformExtension {
    public static T[] GetComponents<T>(this Transform tf, bool IncludeInactive = false, bool IncludeInner = false) {
        if (IncludeInner) {
            return tf.GetComponentsInChildren<T>(IncludeInactive);
        }
        var count = tf.childCount;
        Transform child;
        var result = new List<T>(count);
        for (int i = 0; i < count; i++) {
            child = tf.GetChild(i);
            if (!IncludeInactive && !child.gameObject.activeSelf) {
                continue;
            }
            result.AddRange(child.GetComponents<T>());
        }
        return result.ToArray();
    }
}
