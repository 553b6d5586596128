using UnityEngine;

/// <summary>Для отыгрывания частиц в цикле. автоматически отключает/удаляет после проигрывания хотя бы одной
/// Используется простыми префабами с единственной системой и единожды проигрывающей. 
/// В случае, если будет вложенность и циклы, а то на определённом объекте будут короткие системы, или в 
/// случае циклических частиц, то стоит почитать про Sub Emitters</summary>
[RequireComponent (typeof (ParticleSystem))]
public class AutoDeactiveOrDestroyParticleSystem : MonoBehaviour {

    /// <summary>Для экономии памяти закэшируем сразу</summary>
    GameObject selfGo;
    /// <summary>Для экономии памяти закэшируем сразу</summary>
    ParticleSystem ps;
    float timer;
    [Header ("НЕ ИСПОЛЬЗОВАТЬ ДЛЯ ЗАЦИКЛЕННЫХ. АВТО УСТАНОВКА PLAY ON AWAKE")]
    public bool OnlyDeactivate = true;

    public void SetActive (bool state) {
        if (state && selfGo.activeSelf && selfGo.activeInHierarchy) {
            ps.Stop (true);
            ps.Play (true);
            return;
        }
        selfGo.SetActive (state);
    }

    void Awake () {
        selfGo = gameObject;
        ps = selfGo.GetComponent<ParticleSystem> ();
        if (ps == null) {
            Destroy (this);
            return;
        }
        ps.playOnAwake = true;
        CheckLoop ();
    }

    /// <summary>Проверяет на зацикленность. Компонент не нужен для цикличивающихся.</summary>
    void CheckLoop () {
        if (ps.loop) {
            Destroy (this);
        }
    }

    void OnEnable () {
        timer = ps.time;
    }

    void Update () {
        if (timer <= 0f) {
            if (!ps.IsAlive (true)) {
                if (OnlyDeactivate) {
                    selfGo.SetActive (false);
                } else {
                    Destroy (selfGo);
                }
            }
        } else {
            timer -= Time.deltaTime;
        }
    }
}
