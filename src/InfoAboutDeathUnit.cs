/*
 * Pairs the killer and the victim GameObjects of a death.
 */
using UnityEngine;


public struct InfoAboutDeathUnit
{
    public GameObject Killer;
    public GameObject Victim;
}
