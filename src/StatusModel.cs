/*
 * Model availability states: unavailable, locked, existing or available.
 */
using UnityEngine;

public enum StatusModel
{
    Unavailable,
    Lock,
    Exist,
    Available
}
