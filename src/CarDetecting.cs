/*
 * Holds the detection radius and the interval between detections for a car detector, plus a static
 * DetectEnd event.
 */
using UnityEngine;

public class CarDetecting : MonoBehaviour
{
    private float curTimer;
    public float DetectRadius    = 2;
    public float TimeBetweenDetect = .5f;
    public static event System.Action<GameObject> DetectEnd;
}
