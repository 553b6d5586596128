/*
 * Component exposing a GameObject from an inspector default or from a function given to Set.
 * Target's setter only changes the default, which is ignored while a function is set.
 */
using System;
using UnityEngine;

public sealed class MonoWrapGameObject : MonoBehaviour
{
	[SerializeField]
	GetGameObject m_Get = new GetGameObject();

	public void Set(Func<GameObject> func)
	{
		m_Get.SetFunc(func);
	}

	public GameObject Target
	{
		get => m_Get;
		set => m_Get.SetDefaultValue(value);
	}

	public static implicit operator GameObject(MonoWrapGameObject wrap) => wrap.Target;

	public T GetComponentInChildren<T>(bool uncludeInactive)
	{
		var go = m_Get.Get;
		return go.GetComponentInChildren<T>(uncludeInactive);
	}

	public T GetComponent<T>()
	{
		var go = m_Get.Get;
		return go.GetComponent<T>();
	}
}
