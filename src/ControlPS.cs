/*
 * Keeps a particle effect's GameObject active for as long as the longest duration among its own
 * particle system and those on its direct children, then deactivates it. Awake measures that
 * lifetime once. OnEnable restarts playback and the count, FixedUpdate adds fixed-step time, and
 * Update switches the object off when the count runs out, so re-enabling the object runs it again.
 */
using UnityEngine;

public class ControlPS : MonoBehaviour
{
    public ParticleSystem PS;

    int tempInt;
    float timeLifePS, tempTLPS;
    float timeLifeAS, tempTLAS;
    float fixTime;
    bool isStopPS;
    GameObject thisGO;

    void Awake()
    {
        if (PS == null)
            PS = GetComponent<ParticleSystem>();
        if (PS != null)
            timeLifePS = PS.duration;
        else
            timeLifePS = 0;

        if (thisGO == null)
            thisGO = gameObject;

        if(transform.childCount != 0)
        {
            ParticleSystem t;
            Transform TR = transform;
            for(int i = 0; i < TR.childCount; i++)
            {
                t = TR.GetChild(i).GetComponent<ParticleSystem>();
                if (t != null && t.duration > timeLifePS)
                    timeLifePS = t.duration;
            }
        }
        fixTime = Time.fixedDeltaTime;        
    }

    public void Active()
    {
        if (thisGO == null)
            gameObject.SetActive(true);
        else
            thisGO.SetActive(true);
    }
    void OnEnable()
    {
        tempTLPS = 0;
        isStopPS = false;
        if (PS != null)
        {
            PS.Play();
        }
    }
    void FixedUpdate()
    {
        if(isStopPS == false)
        {
            // With no ParticleSystem on the object, nothing is counted, so this script never
            // switches the object off.
            if (PS != null)
            {
                if (tempTLPS < timeLifePS)
                    tempTLPS += fixTime;
                else if (isStopPS == false)
                    isStopPS = true;
            }
        }
    }
    void Update()
    {
        if(isStopPS)
        {
            (gameObject).SetActive(false);
        }
    }
}
