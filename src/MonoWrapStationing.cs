/*
 * Base component that forwards every IStation member to a station supplied by a subclass, so any
 * IStation can be attached to a GameObject. Each call reads Station again and nothing is cached,
 * so reads return whatever the inner station reports.
 */
using UnityEngine;

public abstract class MonoWrapStationing : MonoBehaviour, IStation
{
	/// <summary>
	/// Must never be null, because every member dereferences it.
	/// </summary>
	protected abstract IStation Station { get; }

	public void SetPositionAndRotation(Vector3 pos, Quaternion rot) => Station.SetPositionAndRotation(pos, rot);
	public void GetPositionAndRotation(out Vector3 pos, out Quaternion rot) => Station.GetPositionAndRotation(out pos, out rot);
	public void SetLocalPositionAndRotation(Vector3 pos, Quaternion rot) => Station.SetLocalPositionAndRotation(pos, rot);
	public void GetLocalPositionAndRotation(out Vector3 pos, out Quaternion rot) => Station.GetLocalPositionAndRotation(out pos, out rot);

	public Vector3 localPosition
	{
		get => Station.localPosition;
		set => Station.localPosition = value;
	}

	public Quaternion localRotation
	{
		get => Station.localRotation;
		set => Station.localRotation = value;
	}

	public Vector3 position
	{
		get => Station.position;
		set => Station.position = value;
	}

	public Quaternion rotation
	{
		get => Station.rotation;
		set => Station.rotation = value;
	}

	public Vector3 forward
	{
		get => Station.forward;
		set => Station.forward = value;
	}
}
