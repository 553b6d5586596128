/*
 * Abstract vehicle health component declaring the death, burning and after-death events that
 * subclasses implement.
 */
using System;
using UnityEngine;
public abstract class VehicleLife : MonoBehaviour
{
    public abstract event Action<GameObject> OnDeath;
    public abstract event Action Burning;
    public abstract event Action<GameObject> OnAfterDeath;
}
