/*
 * Event delegate whose handlers receive the sending MonoBehaviour and a typed argument.
 */
using UnityEngine;

public delegate void MonoBehaviourEventHandler<T>(MonoBehaviour sender, T args);
