using UnityEngine;

/// <summary>Для отыгрывания частиц в цикле.
/// Автоматически отключает и сбрасывает. 
/// При необходимости проигрывания снова, просто выключить компонент и включить обратно</summary>
public class AutoDeactiveLoopParticleSystem : MonoBehaviour {

    /// <summary>Для экономии памяти закэшируем сразу</summary>
    GameObject selfGo;
    /// <summary>Для экономии памяти закэшируем сразу</summary>
    ParticleSystem ps;
    float timer;
    bool loop = true;

    void Awake () {
        selfGo = gameObject;
        ps = gameObject.GetComponent<ParticleSystem> ();
        if (ps == null) {
            Destroy (gameObject);
        }
    }

    public bool Loop {
        set {
            if (loop != value) {
                loop = value;
                ps.loop = value;
            }
            if (value) {
                timer = ps.time;
            }
        }
    }

    void OnDisable () {
        loop = true;
        ps.loop = true;
        timer = ps.time;
    }

    void Update () {
        if (loop) {
            return;
        }
        
        if (timer <= 0f) {
            if (!ps.IsAlive (true)) {
                selfGo.SetActive (false);
            }
        } else {
            timer -= Time.deltaTime;
        }
    }
}
