/// <summary>
/// Serializable Transform value source that converts implicitly to its current value.
/// </summary>
[System.Serializable]
public class GetTransform : GetFunc<UnityEngine.Transform>
{
    public GetTransform()
    { }

    public static implicit operator UnityEngine.Transform(GetTransform wrap) => wrap.Get;
}
