/*
 * Removes itself in Start, so it acts only in the editor. There, its FF context action turns off
 * shadow casting and receiving on every MeshRenderer below it, inactive ones included.
 */
using UnityEngine;

public class Lags : MonoBehaviour
{
    public bool IsLags;
    public int Count;
    public bool FixFPS;
    public int CountFPS = 10;
    public float TimeScale = 1;
    public bool IsSpeedTime;
    private int curFPS;
    private bool dity_FixFPS;

    private void Start() {
        Destroy(this);
    }

    [ContextMenu("FF")]
    private void DD() {
        var renderers = GetComponentsInChildren<MeshRenderer>(true);
        foreach (var item in renderers) {
            item.receiveShadows = false;
            item.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }
    }

}
