/// <summary>
/// Serializable GameObject value source that converts implicitly to its current value.
/// </summary>
[System.Serializable]
public class GetGameObject : GetFunc<UnityEngine.GameObject>
{
	public GetGameObject()
	{ }

	public static implicit operator UnityEngine.GameObject(GetGameObject wrap) => wrap.Get;
}
