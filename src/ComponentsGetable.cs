/*
 * Serializable settings that fill a caller's list with components of T gathered from m_Target
 * through TransformExtensions.GetComponentsList, honoring m_IncludeInactive; with the target type
 * at its zero value or Manual the list is left untouched.
 */
using UnityEngine;

[System.Serializable]
public class ComponentsGetable<T> where T : Component
{
	[SerializeField]
	private TypeTargetComponents m_ReceiveTarget;

	[SerializeField]
	private bool m_IncludeInactive;

	[SerializeField]
	private Transform m_Target;

	public void Receive(System.Collections.Generic.List<T> list)
	{
		if (m_ReceiveTarget != 0 && m_ReceiveTarget != TypeTargetComponents.Manual)
		{
			TransformExtensions.GetComponentsList(m_Target, m_ReceiveTarget, list, m_IncludeInactive);
		}
	}
}
