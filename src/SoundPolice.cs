/*
 * Plays its audio source while the crime level is above zero. Misc must be assigned before Start,
 * which registers the source with AudioController and subscribes to Change. Only events with
 * ChangeLevel set are acted on.
 */
using UnityEngine;

public class SoundPolice : MonoBehaviour {
    private ControllerMiscPolice misc;
    [SerializeField] private AudioSource source;
    private int id = -1;
    public ControllerMiscPolice Misc { set { misc = value; } }

    private void Start() {
        if(source == null)
            return;
            
        id = AudioController.RegisterSource(source, false);
        if (misc != null) {
            misc.Change += OnChange;
        }
	}

    private void OnEnable() {
        if (misc != null && source != null)
        {
            misc.Change += OnChange;
        }
    }

    private void OnDisable() {
        if (misc != null && misc.gameObject != null)
        {
            misc.Change -= OnChange;
        }
    }
    private void OnChange(object sender, PoliceMiscEventArgs args) {
        if (args.ChangeLevel) {
            if (args.CrimeLevel > 0) {
                if(!source.isPlaying)
                    source.Play();
            } else {
                // At level 0 the source stops if it is playing, and it always stops while audio is
                // paused.
                if(source.isPlaying || AudioController.IsPause)
                    source.Stop();
            }
        }
    }
}
