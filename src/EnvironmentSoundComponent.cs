/*
 * Plays a looping, non-spatial city ambience on an audio source got from AudioController in Start,
 * stopping it while the player is in a vehicle and playing it again on exit.
 */
using UnityEngine;

public class EnvironmentSoundComponent : MonoBehaviour {
    [SerializeField] AudioClip citySoundsClip;

    AudioSource m_City;
    [SerializeField] float m_Volume = 0.2f;

    void Start () {
        AudioController.RegisterFreeSource (out m_City, false);
        m_City.clip = citySoundsClip;
        m_City.spatialBlend = 0f;
        m_City.loop = true;
        m_City.volume = m_Volume;
        
        m_City.Play ();
    }
    
    void OnGetInVehicle(VehicleInfo sender) {
        m_City.Stop ();
    }

    void OnGetOutOfVehicle(VehicleInfo sender) {
        m_City.Play ();
    }

    /// <summary>
    /// Subscribes to the player's vehicle events; OnDisable removes the same handlers.
    /// </summary>
    void OnEnable () {
        PlayerController.I.VehicleControl.InVeh += OnGetInVehicle;
        PlayerController.I.VehicleControl.OutVeh += OnGetOutOfVehicle;
    }

    void OnDisable () {
        PlayerController.I.VehicleControl.InVeh -= OnGetInVehicle;
        PlayerController.I.VehicleControl.OutVeh -= OnGetOutOfVehicle;
    }
}
