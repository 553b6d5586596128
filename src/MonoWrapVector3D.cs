/*
 * Component exposing a Vector3 from an inspector default or a function given to Set.
 */
using System;
using UnityEngine;

public class MonoWrapVector3D : MonoBehaviour
{
	[SerializeField]
	GetVector3 m_GetVector3 = new GetVector3();

	public void Set(Func<Vector3> func)
    {
        m_GetVector3.SetFunc(func);
    }

    /// <summary>
    /// Inspector context-menu action that stores this object's current world position as the
    /// default.
    /// </summary>
    [ContextMenu("GetThisPosition")]
    void GetThisPosition()
    {
        m_GetVector3.SetDefaultValue(transform.position);
    }

    public Vector3 Get => m_GetVector3;

    public static implicit operator Vector3(MonoWrapVector3D wrap) => wrap.Get;
}
