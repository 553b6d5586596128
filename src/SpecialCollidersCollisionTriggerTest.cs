/*
 * Debug listener that logs each enter, stay and exit from the sibling collision trigger at info,
 * warning and error level, and disables itself when no trigger is present.
 */
using UnityEngine;

public class SpecialCollidersCollisionTriggerTest : MonoBehaviour
{
    private SpecialCollidersCollisionTrigger trig;
    
    private void Awake()
    {
        trig = GetComponent<SpecialCollidersCollisionTrigger>();
        if (trig == null)
        {
            enabled = false;
            return;
        }

        trig.CollisionEnter += Enter;
        trig.CollisionStay += Stay;
        trig.CollisionExit += Exit;
    }

    private void Enter(ContactPoint obj)
    {
        Debug.Log("ENTER!");
    }
    
    private void Stay(ContactPoint obj)
    {
        Debug.LogWarning("STAY!");
    }
    
    private void Exit(ContactPoint obj)
    {
        Debug.LogError("EXIT!");
    }
}
