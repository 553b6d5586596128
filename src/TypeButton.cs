/*
 * Dialog button kinds: accept, cancel, exit, error and abandoned.
 */
using UnityEngine;

public enum TypeButton
{
    Accept,
    Cancel,
    Exit,
    Error,
    Abandoned
}
