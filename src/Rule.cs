/*
 * Traffic rule kinds: none or traffic light.
 */
using UnityEngine;

public enum Rule
{
    No,
    TraffLight
}
