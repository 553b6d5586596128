/*
 * Linear movement modes: idle, walk and run.
 */
using UnityEngine;

public enum TypeLinearMove
{
    Idle,
    Walk,
    Run
}
