/*
 * Contact contract that raises Enter, with Active switching detection on or off by a flag.
 */
using UnityEngine;
using System;

public interface IContactEnter
{
    event Action Enter;

    void Active(bool state);
}
