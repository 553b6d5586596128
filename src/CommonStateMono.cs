/*
 * Base for camera state behaviours: Init(StateComponents) stores the shared camera rig first and
 * then runs the subclass Init, so that Init can use it.
 */
using UnityEngine;

/// <summary>
/// インスタンスが１つだけの状態の実装された挙動を持つ。
/// </summary>
public abstract class CommonStateMono : MonoBehaviour
{
    protected StateComponents m_CommonState;

    protected abstract void Init();

    public void Init(StateComponents state)
    {
        this.m_CommonState = state;
        this.Init();
    }
}
