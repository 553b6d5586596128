/*
 * Trace data: position, direction, velocity and whether a trace is needed.
 */
using UnityEngine;

public struct TraceArgs
{
    public Vector3 pos;
    public Vector3 dir;
    public float vel;
    public bool need;
}
