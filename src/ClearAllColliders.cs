/*
 * Context-menu helper that removes every Collider component found under TargetForFindChilds, using
 * the include flags for depth and for inactive objects. The GameObjects themselves stay.
 */
using UnityEngine;

public class ClearAllColliders : MonoBehaviour {
    [Header("Нажми правую кнопку и тыкай Choose")]
    public Transform TargetForFindChilds;
    public bool IncludeInner = true;
    public bool IncludeInactive = true;

    [ContextMenu("Clear")]
    private void Clear() {
        if (!CheckInput()) {
            return;
        }
        var cols = TargetForFindChilds.GetComponents<Collider>(IncludeInactive, IncludeInner);
        // Destroy cannot be used outside play mode, so the editor path uses DestroyImmediate. In
        // play mode, Destroy removes the colliders at the end of the frame.
        if (Application.isPlaying) {
            for (int i = 0; i < cols.Length; i++) {
                Destroy(cols[i], 0);
            }
        } else {
            for (int i = 0; i < cols.Length; i++) {
                DestroyImmediate(cols[i]);
            }
        }
    }

    private bool CheckInput() {
        if (TargetForFindChilds == null) {
            Debug.LogError("TargetForFindChilds is Null");
            return false;
        }
        if (TargetForFindChilds.childCount == 0) {
            Debug.LogError("TargetForFindChilds.childCount = 0");
            return false;
        }
        return true;
    }
}
