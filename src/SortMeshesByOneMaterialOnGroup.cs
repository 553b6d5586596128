/*
 * In Start, groups the active MeshRenderers under obj by shared material. It creates one new child
 * of obj per distinct material, named after that material, and moves each renderer's transform
 * under its group while keeping world positions.
 */
using System.Collections.Generic;
using UnityEngine;

public class SortMeshesByOneMaterialOnGroup : MonoBehaviour {
    public Transform obj;


    private void Start() {
        var mrs = obj.GetComponentsInChildren<MeshRenderer>();
        List<Material> mats = new List<Material>();
        foreach (var item in mrs) {
            if (!mats.Contains(item.sharedMaterial)) {
                mats.Add(item.sharedMaterial);
            }
        }
        GameObject n;
        for (int i = 0; i < mats.Count; i++) {
            n = new GameObject();
            n.transform.SetParent(obj);
            n.name = mats[i].name;
            foreach (var item in mrs) {
                if (mats[i] == item.sharedMaterial) {
                    item.transform.SetParent(n.transform);
                }
            }
        }
    }
}
