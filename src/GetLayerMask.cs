/*
 * Serializable LayerMask value source that converts implicitly to its current value.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class GetLayerMask : GetFunc<LayerMask>
{
    public GetLayerMask() {}

    public static implicit operator LayerMask(GetLayerMask get) => get.Get;
}
