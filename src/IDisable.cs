/*
 * Exposes OnDisableEvent, which passes a GameObject to its handlers.
 */
using System;
using UnityEngine;

public interface IDisable
{
    event Action<GameObject> OnDisableEvent;
}
