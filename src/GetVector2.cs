using UnityEngine;

/// <summary>
/// Serializable Vector2 value source that converts implicitly to its current value.
/// </summary>
[System.Serializable]
public class GetVector2 : GetFunc<Vector2>
{
    public GetVector2() {}
    public static implicit operator Vector2(GetVector2 get) => get.Get;
}
