/*
 * Component exposing a LayerMask from an inspector default or a function given to Set, convertible
 * to LayerMask or to its int bit mask.
 */
using System;
using UnityEngine;

public class MonoWrapLayerMask : MonoBehaviour
{
    [SerializeField]
    GetLayerMask m_GetFunc = new GetLayerMask();

    public void Set(Func<LayerMask> func)
    {
        m_GetFunc.SetFunc(func);
    }

    public LayerMask Get
    {
        get => m_GetFunc;
    }

    public static implicit operator LayerMask(MonoWrapLayerMask wrap) => wrap.Get;

    public static implicit operator int (MonoWrapLayerMask wrap) => wrap.Get;
}
