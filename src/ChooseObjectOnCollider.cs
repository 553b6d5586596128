/*
 * Context-menu helper that moves every GameObject carrying a Collider under TargetForFindChilds to
 * EndTarget, keeping world positions. The include flags decide between direct children and the
 * whole subtree, and whether inactive children count.
 */
using UnityEngine;

public class ChooseObjectOnCollider : MonoBehaviour {
    [Header("Нажми правую кнопку и тыкай Choose")]
    public Transform TargetForFindChilds;
    public Transform EndTarget;
    public bool IncludeInner = true;
    public bool IncludeInactive = true;

    [ContextMenu("Choose")]
    private void Choose() {
        if (!CheckInput()) {
            return;
        }
        var colliders = TargetForFindChilds.GetComponents<Collider>(IncludeInactive, IncludeInner);
        for (int i = 0; i < colliders.Length; i++) {
            //чтоб не переставляло в самого себя
            if (colliders[i].transform.parent != EndTarget) {
                colliders[i].transform.SetParent(EndTarget, true);
            }
        }
    }

    private bool CheckInput() {
        if (EndTarget == null) {
            Debug.LogError("EndTarget is Null");
            return false;
        }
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
