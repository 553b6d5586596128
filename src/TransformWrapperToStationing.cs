/*
 * Wraps a transform obtained through the inherited Get, so code that takes an IStation can read
 * and write position, rotation and forward without holding the Transform itself. Every member goes
 * through Target, so each call acts on whatever transform Get yields at that moment.
 */
using UnityEngine;
using System;
    
[Serializable]
public class TransformWrapperToStationing : GetTransform, IStation {
    public TransformWrapperToStationing() :  base() { }
    public TransformWrapperToStationing(Func<Transform> func) {
        SetFunc(func);
    }

    /// <summary>
    /// Virtual so a subclass can point the wrapper at a different transform; every accessor below
    /// reads it again on each use and none keeps a copy.
    /// </summary>
    public virtual Transform Target { get => Get; }

    public void SetPositionAndRotation(Vector3 pos, Quaternion rot) {
        Target.position = pos;
        Target.rotation = rot;
    }

    public void GetPositionAndRotation(out Vector3 pos, out Quaternion rot) {
        pos = Target.position;
        rot = Target.rotation;
    }

    public void SetLocalPositionAndRotation(Vector3 pos, Quaternion rot) {
        Target.localPosition = pos;
        Target.localRotation = rot;
    }

    public void GetLocalPositionAndRotation(out Vector3 pos, out Quaternion rot) {
        pos = Target.localPosition;
        rot = Target.localRotation;
    }

    public Vector3 localPosition {
        get => Target.localPosition;
        set => Target.localPosition = value;
    }

    public Quaternion localRotation {
        get => Target.localRotation;
        set => Target.localRotation = value;
    }

    public Vector3 position {
        get => Target.position;
        set => Target.position = value;
    }

    public Quaternion rotation {
        get => Target.rotation;
        set => Target.rotation = value;
    }

    public Vector3 forward {
        get => Target.forward;
        set => Target.forward = value;
    }
}
