using System;
using UnityEngine;

/// <summary>
/// Cached main components of an object: its GameObject and Transform.
/// </summary>
[Serializable]
public class DefaultComponents
{
    public GameObject GO;
    public Transform TF;

    public DefaultComponents() { }

    public DefaultComponents(GameObject go)
    {
        Set(go);
    }

    public virtual void Set(GameObject go)
    {
        GO = go;
        TF = go == null ? null : go.transform;
    }
}
