/*
 * Drives one siren set, made of a PingPongSwitcher light effect, an audio source and a minimap
 * marker that are switched together. InitSource registers the audio source with AudioController
 * when the vehicle is set up and unregisters it on teardown. ActiveFlasher turns all three parts
 * on or off and records the state in IsActive.
 */
using Maps;
using UnityEngine;

[System.Serializable]
public class Flasher
{
    public bool IsActive;
    public PingPongSwitcher Flashers;
    public AudioSource Source;
    public MappedObject MapObj;

    /// <summary>
    /// Handle from AudioController.RegisterSource; it is -1 until registration and is passed by ref
    /// when unregistering.
    /// </summary>
    private int id = -1;

    public void InitSource(bool state)
    {
        // Without an audio source, neither the registration nor the light reset happens.
        if (Source != null)
        {
            if (state)
            {
                id = AudioController.RegisterSource(Source, false);
            }
            else
            {
                AudioController.UnRegisterSource(ref id);
            }
            // Both registering and unregistering leave the lights stopped and the switcher
            // disabled, so the siren starts out off.
            if (Flashers != null)
            {
                Flashers.Deactive();
                Flashers.enabled = false;
            }
        }
    }

    public bool IsActiveFlasher
    {
        get { return this.IsActive; }
    }

    public void ActiveFlasher(bool active)
    {
        IsActive = active;
        if (Flashers != null)
        {
            if (!active)
            {
                Flashers.Deactive();
            }
            Flashers.enabled = active;

        }
        if (Source != null)
        {
            if (active)
            {
                // Play and Stop are only called on a real state change, so repeated calls don't
                // restart the sound.
                if (!Source.IsPlayingAccurate())
                {
                    Source.Play();
                }
            }
            else
            {
                if (Source.IsPlayingAccurate())
                {
                    Source.Stop();
                }
            }
        }
        if (MapObj != null)
        {
            if (active)
            {
                if(!MapObj.enabled)
                    MapObj.enabled = true;
            }
            else
            {
                if (MapObj.enabled)
                    MapObj.enabled = false;
            }
        }
    }
}
