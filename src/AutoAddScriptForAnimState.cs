/*
 * Declares a private Animator field and Unity Start and Update callbacks with no statements.
 */
using UnityEngine;

public class AutoAddScriptForAnimState : MonoBehaviour
{
    private Animator anim;

    private void Start()
    {
    }

    private void Update()
    {
    }
}
