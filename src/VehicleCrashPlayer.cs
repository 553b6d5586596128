/*
 * Singleton that plays one crash sound at a time at a world position, picking a random clip from
 * the configured set for the requested crash type.
 */
using UnityEngine;
using System;

public class VehicleCrashPlayer : MonoSingleton<VehicleCrashPlayer>
{
    [SerializeField]
    private CrashAudioContainer[] m_Sounds;
    [SerializeField]
    private float m_Volume = 0.5f;

    private int m_CurrentPlayingID = -1;
    public static void PlayCrash(Vector3 pos, int soundID)
    {
        if(!Can) return;
        m_I.TryPlayCrash(pos, soundID);
    }

    void TryPlayCrash(Vector3 pos, int type)
    {
        // -1 means nothing has started yet. A new crash is ignored while the last one still plays,
        // and a missing clip leaves the stored ID unchanged.
        if(m_CurrentPlayingID == -1 || !AudioController.IsPlaying(m_CurrentPlayingID))
        {
            AudioClip clip = GetClipByType(type);
            if(clip != null)
                m_CurrentPlayingID = AudioController.PlaySoundAtPosition(clip, pos, 1, m_Volume);
        }
    }
    AudioClip GetClipByType(int type)
    {
        // Scans from the end, so the last entry with a matching type is used.
        for (int i = m_Sounds.Length - 1; i >= 0 ; i--)
        {
            if(type == (int)m_Sounds[i].Type)
                return m_Sounds[i].Clip[new System.Random().Next(m_Sounds[i].Clip.Length)];
        }
        return null;
    }

    [Serializable]
    public class CrashAudioContainer
    {
        public CrashObjectType Type;
        public AudioClip[] Clip;
    }
}
