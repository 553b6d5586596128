/*
 * String value source with a multi-line inspector default. Get returns the function's result when
 * a function is set, otherwise the default.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class GetString
{
    Func<string> m_Func;

    [TextArea]
    [SerializeField]
    string m_Default = default;

    public GetString()
    {
        m_Default = default;
    }

    public void SetFunc(Func<string> value)
    {
        m_Func = value;
    }

    public string Get
    {
        get
        {
            return m_Func == null ? m_Default : m_Func();
        }
    }

    public void SetDefaultValue(string defValue)
    {
        m_Default = defValue;
    }

    public static implicit operator string(GetString get) => get.Get;
}
