/*
 * House availability states: unavailable, locked, used or usable.
 */
using UnityEngine;

public enum StatusModelHouse
{
    Unavailable,
    Lock,
    Used,
    CanUse
}
