/*
 * One serialisable step of a camera route: the camera's position transform, a look target, zoom,
 * timing and behaviour flags, and a UnityEvent for the end of the step.
 */
using System;
using PrilaVan;
using UnityEngine;
using UnityEngine.Events;

namespace PrilaVan
{
    [Serializable]
    public struct CameraControlPoint
    {
        public string Name;
        public Transform Position;
        public Transform Target;
        public float Zoom;
        public float Commit;
        public float Speed;
        public float Delay;
        public bool Precisely;
        public bool Follow;
        public bool UnscaleTime;
        public bool Shake;
        public UnityEvent OnEnd;
    }
}
