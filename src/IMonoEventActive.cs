/*
 * Exposes an event that passes a MonoBehaviour and an integer.
 */
using UnityEngine;
using System;

public interface IMonoEventActive
{
    event Action<MonoBehaviour, int> EventActive;
}
