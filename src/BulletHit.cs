/*
 * Spawns a pooled impact effect at a raycast hit, passing HitEffect to the singleton pool as an
 * int. Hit does nothing if Start found no pool.
 */
using UnityEngine;

public class BulletHit : MonoBehaviour {
    public ProjectileHitEffect HitEffect;
    private BulletHitPoolController poolControl;

    private void Start() {
        poolControl = MonoSingleton<BulletHitPoolController>.I;
    }
    public void Hit(ref RaycastHit hit, ref Vector3 dir) {
        if (poolControl == null) {
            return;
        }
        poolControl.CreateProjectileHitEffect((int)HitEffect, ref hit, ref dir);
    }
}
