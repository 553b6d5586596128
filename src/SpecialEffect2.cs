/*
 * Adds parameterless StopVisual and Set methods to PrefabLocalInstance; neither changes any state.
 */
using UnityEngine;

public class SpecialEffect2 : PrefabLocalInstance
{
    public void StopVisual()
    {
    }

    public void Set()
    {
    }
}
