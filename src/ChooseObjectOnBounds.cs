/*
 * Editor helper run from the Choose context menu. It finds transforms under TargetForFindChilds
 * whose pivot lies inside Collider's world bounds and moves them under Parent, optionally moving
 * Parent to their average position first. CheckInput guards the run, and the candidates come from
 * the GetComponents extension with the same include flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChooseObjectOnBounds : MonoBehaviour {
    [Header("Нажми правую кнопку и тыкай Choose")]
    public BoxCollider Collider;
    public Transform Parent;
    public Transform TargetForFindChilds;
    public bool IncludeInner = true;
    public bool IncludeInactive = true;
    public bool AverageParentPositionOfChilds = true;

    private bool CheckInput() {
        if (Collider == null) {
            Debug.LogError("Collider is Null");
            return false;
        }
        if (Parent == null) {
            Debug.LogError("Parent is Null");
            return false;
        }
        if (TargetForFindChilds == null) {
            Debug.LogError("TargetForFindChilds is Null");
            return false;
        }
        if (Parent == TargetForFindChilds) {
            Debug.LogError("Parent == TargetForFindChilds");
            return false;
        }
        if (TargetForFindChilds.childCount == 0) {
            Debug.LogError("TargetForFindChilds.childCount = 0");
            return false;
        }
        // Parent must lie outside the searched subtree, so it can never be one of the picked
        // transforms.
        if (Parent.IsChildOf(TargetForFindChilds)) {
            Debug.LogError("Parent - child of TargetForFindChilds");
            return false;
        }
        return true;
    }

    private Transform[] GetChilds() {
        if (IncludeInner) {
            return TargetForFindChilds.GetComponentsInChildren<Transform>(IncludeInactive);
        } else {
            var result = new List<Transform>(TargetForFindChilds.childCount);
            for (int i = 0; i < TargetForFindChilds.childCount; i++) {
                var child = TargetForFindChilds.GetChild(i);
                if (!IncludeInactive && !child.gameObject.activeSelf) {
                    continue;
                }
                result.Add(child);
            }
            return result.ToArray();
        }
    }

    /// <summary>
    /// Moves Parent to the centroid of the list: positions (0,0,0) and (4,0,2) put it at (2,0,1).
    /// An empty list leaves Parent where it is.
    /// </summary>
    private void AveragePosition(List<Transform> list) {
        Vector3 sum = Vector3.zero;
        for (int i = 0; i < list.Count; i++) {
            sum += list[i].position;
        }
        if (list.Count > 0) {
            Parent.position = sum / list.Count;
        }
    }

    [ContextMenu("Choose")]
    private void Choose() {
        if (!CheckInput()) {
            return;
        }
        var bound = Collider.bounds;
        // With IncludeInner this list also holds TargetForFindChilds itself, so the root is tested
        // against the bounds like any descendant.
        var testChilds = TargetForFindChilds.GetComponents<Transform>(IncludeInactive, IncludeInner);
        var choosedChilds = new List<Transform>(testChilds.Length);
        for (int i = 0; i < testChilds.Length; i++) {
            // Only the pivot position is tested, not renderer or collider extents.
            if (bound.Contains(testChilds[i].position)) {
                choosedChilds.Add(testChilds[i]);
            }
        }

        // Parent is moved before any reparenting. SetParent with true then keeps each child's
        // world position, whereas moving Parent afterwards would drag the children along.
        if (AverageParentPositionOfChilds) {
            AveragePosition(choosedChilds);
        }

        for (int i = 0; i < choosedChilds.Count; i++) {
            choosedChilds[i].SetParent(Parent, true);
        }
    }

}
