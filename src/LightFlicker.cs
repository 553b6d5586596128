/*
 * Briefly inverts a light's enabled state each time Fire is called.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Light))]
public class LightFlicker : MonoBehaviour
{
    public float time = 0.05f;

    private float timer;

    public void Fire () {
        StartCoroutine(Flicker());
    }
    
    /// <summary>
    /// The first flicker lasts one frame because timer starts at 0. Later ones last time seconds,
    /// and overlapping calls share the same timer.
    /// </summary>
    private IEnumerator Flicker () {
        var light = GetComponent<Light>();
        light.enabled = !light.enabled;
        do {
            timer -= Time.deltaTime;
            yield return null;
        } while (timer > 0);
        timer = time;
        light.enabled = !light.enabled;
    }
}
