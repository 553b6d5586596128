/*
 * Two context actions on Target's children. TargetSort reverses their order, and Set moves each
 * child to the world position of the child at the same index under Object.
 */
using System.Collections.Generic;
using UnityEngine;

public class CopyMultiPositions : MonoBehaviour {
    [Header("У кого менять")]
    public Transform Target;
    [Header("С кого брать")]
    public Transform Object;
    [Header("Не двигает внуков(Сохранение текущей позиции)")]
    public bool SaveLocalPositionsForSecondChilds = true;


    [ContextMenu("TargetSort")]
    private void Sort() {
        // Children are collected first, detached, then re-added from last to first, so A, B, C
        // becomes C, B, A. SetParent keeps their world positions.
        List<Transform> allDone = new List<Transform>(Target.childCount);
        //ложишь в targety
        for (int i = 0; i < Target.childCount; i++) {
            allDone.Add(Target.GetChild(i));
        }
        //задетачашь
        Target.DetachChildren();
        //Возвращаш назад с конца
        for (int i = allDone.Count - 1; i >= 0; i--) {
            allDone[i].SetParent(Target);
        }
    }
    [ContextMenu("Set")]
    private void Set() {
        if (Target == null || Object == null) {
            return;
        }
        List<Vector3> a = new List<Vector3>(100);
        for (int i = 0; i < Target.childCount; i++) {
            // Pairing runs only while both parents have a child at index i.
            if (i >= Object.childCount) {
                break;
            }
            Transform t = Target.GetChild(i);
            // Grandchild world positions are saved before the child moves and restored afterwards,
            // so only the child itself shifts.
            if (SaveLocalPositionsForSecondChilds) {
                a.Clear();
                for (int j = 0; j < t.childCount; j++) {
                    a.Add(t.GetChild(j).position);
                }
            }
            t.position = Object.GetChild(i).position;
            if (SaveLocalPositionsForSecondChilds) {
                for (int j = 0; j < t.childCount; j++) {
                    t.GetChild(j).position = a[j];
                }
            }
        }
    }
}
