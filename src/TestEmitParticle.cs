/*
 * Context-menu helper that turns on emission for, and plays, every listed particle system not
 * already playing.
 */
using System.Collections.Generic;
using UnityEngine;
public class TestEmitParticle : MonoBehaviour
{
    public List<ParticleSystem> contactSparkeList;
    [ContextMenu("Emit")]
    void CollisionParticles()
    {
        // i holds the list count, captured once, while j walks the list.
        for (int i = contactSparkeList.Count, j = 0; j < i; j++)
        {
            if (contactSparkeList[j].isPlaying)
                continue;

            ParticleSystem.EmissionModule em = contactSparkeList[j].emission;
            em.enabled = true;
            contactSparkeList[j].Play();
        }
    }
}
