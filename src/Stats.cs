/*
 * Named float statistic.
 */
using UnityEngine;

public struct Stats
{
    public string Name;
    public float Value;
}
