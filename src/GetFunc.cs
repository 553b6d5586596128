/*
 * A value source returning a code-set function's result when present, otherwise a serialized
 * default. IsCondition instead returns false without a function, ignoring the default.
 */
using System;

public class GetFunc<T>
{
	protected Func<T> m_Func;

	[UnityEngine.SerializeField]
	T m_Default;

	public GetFunc()
	{
		m_Default = default;
	}

	public void SetFunc(Func<T> value)
	{
		m_Func = value;
	}

	public virtual T Get
	{
		get
		{
			return m_Func == null ? m_Default : m_Func();
		}
	}

	public void SetDefaultValue(T defValue)
	{
		m_Default = defValue;
	}
}

public sealed class IsCondition : GetFunc<bool>
{
	public IsCondition()
	{ }
	public override bool Get
	{
		get => m_Func != null && m_Func();
	}

	public static implicit operator bool (IsCondition _is)
	{
		return _is.Get;
	}
}
