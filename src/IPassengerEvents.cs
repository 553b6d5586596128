/*
 * Events for adding and removing a passenger, each passing two GameObjects.
 */
using UnityEngine;
using System;

public interface IPassengerEvents
{
    event Action<GameObject, GameObject> AddPassengerEvent;
    event Action<GameObject, GameObject> RemovePassengerEvent;
}
