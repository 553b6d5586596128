/*
 * Component exposing a Vector2 from an inspector default or a function given to Set.
 */
using System;
using UnityEngine;

public sealed class MonoWrapVector2D : MonoBehaviour
{
	[SerializeField]
	GetVector2 m_GetVector2 = new GetVector2();

	public void Set(Func<Vector2> func)
    {
        m_GetVector2.SetFunc(func);
    }

    public Vector2 Get => m_GetVector2;

    public static implicit operator Vector2(MonoWrapVector2D wrap) => wrap.Get;
}
