/*
 * Spins the object around world Y at SpeedRotate degrees per second, using scaled or unscaled
 * time. SaveRotate keeps the current X and Z tilt, and otherwise zeroes them.
 */
using UnityEngine;

public class RotateObjectOnPlace : MonoBehaviour
{
    public float SpeedRotate;
    public bool Unscale;
    public bool SaveRotate;
    [HideInInspector] public Transform TF;
    /// <summary>
    /// Accumulated yaw, seeded from the starting rotation so the spin continues from where the
    /// object was placed.
    /// </summary>
    float y;
    private void Awake()
    {
        TF = transform;
        y = TF.eulerAngles.y;
    }

    void Update()
    {
        y += SpeedRotate * (Unscale ? TimeManager.UnscaledDeltaTime : TimeManager.TimeDeltaTime);

        Vector3 a;
        a.y = y;
        if (SaveRotate)
        {
            var save = TF.rotation.eulerAngles;
            a.x = save.x;
            a.z = save.z;
        }
        else
        {
            a.x = a.z = 0;
        }

        TF.rotation = Quaternion.Euler(a);
    }
}
