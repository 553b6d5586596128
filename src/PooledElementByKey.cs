/*
 * Pooled effect keyed by the integer value of its ProjectileHitEffect. When the object is
 * disabled, it offers itself to the callback from SetPool. It destroys itself if there is no
 * callback or the pool refuses it. On recycle it hides itself and moves back under the root set by
 * SetRoot.
 */
using System;
using UnityEngine;

public class PooledElementByKey : MonoBehaviour, IPoolableByKey<int, PooledElementByKey> {
    [SerializeField]
    ProjectileHitEffect ID;
    Predicate<PooledElementByKey> _ret;
    Transform _root;
    Transform tf;
    GameObject go;
    bool init;

    public int Key => (int)ID;

    public void RecycleInPool() {
        // Reparenting is deferred by at most 0.01 seconds of unscaled time instead of being done
        // during the disable.
        Invoke("ChangeParent", TimeManager.UnscaledDeltaTime > 0.01f ? 0.01f : TimeManager.UnscaledDeltaTime);
        if (GO.activeSelf) {
            GO.SetActive(false);
        }
    }

    void ChangeParent() {
        if (TF.parent != _root) {
            TF.SetParent(_root);
        }
    }

    void Awake() {
        go = gameObject;
        tf = transform;
        init = true;
    }

    public GameObject GO => init ? go : gameObject;
    public Transform TF => init ? tf : transform;

    public void RemoveFromPool() {
    }

    public void SetRoot(Transform root) {
        _root = root;
        ChangeParent();
    }

    public void SetPool(Predicate<PooledElementByKey> ret) {
        _ret = ret;
    }

    void OnEnable() {

    }

    void OnDisable() {
        if (_ret == null || _ret(this) == false) {
            Destroy(go, 0);
        }
    }
}
