using System;
using UnityEngine;

/// <summary>
/// Cached main components of a physical object: GameObject, Transform and its Rigidbody (null if
/// it has none).
/// </summary>
[Serializable]
public class DefaultPhysicsComponents : DefaultComponents
{
    public Rigidbody RB;

    public DefaultPhysicsComponents() { }

    public DefaultPhysicsComponents(GameObject go) : base(go) { }

    public override void Set(GameObject go)
    {
        base.Set(go);
        RB = go == null ? null : go.GetComponent<Rigidbody>();
    }
}
