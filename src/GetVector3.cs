/*
 * Serializable Vector3 value source, convertible implicitly to its current value.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class GetVector3 : GetFunc<Vector3>
{
    public GetVector3() {}
    public static implicit operator Vector3(GetVector3 get) => get.Get;
}
