/*
 * Plays the grenade's fuse sound so that it ends when the grenade's lifetime runs out. Awake
 * registers the AudioSource and listens to the Grenade's EventActive. On state 1, any running
 * timer and sound are stopped and a new delay of LifeTime minus the clip length starts.
 */
using UnityEngine;
using System.Collections;

public class GrenadeView : MonoBehaviour
{
    AudioSource m_Source;
    float m_AudioDelay;
    int m_IDSource;
    private void OnActive(MonoBehaviour obj, int state)
    {
        if (state == 1)
        {
            if (m_Source != null)
            {
                if (m_Source.clip != null)
                {
                    Grenade gren = obj as Grenade;
                    Stop();

                    // For example, a LifeTime of 4 with a 1.5 s clip waits 2.5 s. A clip longer
                    // than LifeTime gives a negative delay, and the sound plays at once.
                    StartCoroutine(StartTimer(gren.LifeTime - m_Source.clip.length));
                }
            }
        }
    }

    private void Stop()
    {
        StopAllCoroutines();
        m_Source.Stop();
    }

    private void Awake()
    {
        m_Source = GetComponent<AudioSource>();
        m_IDSource = AudioController.RegisterSource(m_Source, false);  
        Grenade gren = GetComponent<Grenade>();
        if (gren != null)
            gren.EventActive += OnActive;
    }


    private void OnDestroy()
    {
        AudioController.UnRegisterSource(ref m_IDSource);
    }

    private IEnumerator StartTimer(float time)
    {
        if(time <= 0)
        {
            m_Source.Play();
            yield break;
        }
        else
        yield return new WaitForSeconds(time);
        m_Source.Play();
    }

}
