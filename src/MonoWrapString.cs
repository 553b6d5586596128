/*
 * Component exposing a string from an inspector default or a function given to Set; SetDefault
 * changes only the fallback.
 */
using System;
using UnityEngine;

public class MonoWrapString : MonoBehaviour
{
	[SerializeField]
	GetString m_GetFunc = new GetString();

	public void SetDefault(string def)
	{
		m_GetFunc.SetDefaultValue(def);
	}

	public void Set(Func<string> func)
	{
		m_GetFunc.SetFunc(func);
	}

	public string Get
	{
		get => m_GetFunc;
	}

	public static implicit operator string (MonoWrapString wrap) => wrap.Get;
}
