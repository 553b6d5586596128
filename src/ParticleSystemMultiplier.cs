/*
 * Scales every particle system on this object and its children once, at Start.
 */
using UnityEngine;

public class ParticleSystemMultiplier : MonoBehaviour
{
    /// <summary>
    /// Multiplier for all child particle systems
    /// </summary>
    public float multiplier = 1f;

    // Use this for initialization
    void Start()
    {
        ParticleSystem[] emmiters = this.GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem part in emmiters)
        {
            part.startSize *= multiplier;
            part.startSpeed *= multiplier;
            // Lifetime scales by the midpoint between multiplier and 1, so a multiplier of 3
            // doubles lifetime.
            part.startLifetime *= Mathf.Lerp(multiplier, 1, 0.5f);
            // Clear and Play restart each system so the new values take effect.
            part.Clear();
            part.Play();
        }
    }
}
