/*
 * Wraps the Animator of its object. Forwards the state events of AnimatorStateEvents as
 * AnimStart/AnimEnd/AnimExit (Action<int>, the event type), cross-fades by hash, and swaps clips:
 * AddOverrideAnim collects pairs "name of the clip in the controller -> new clip", OverrideAnim
 * applies all collected pairs to the animator's AnimatorOverrideController at once. The "Any"
 * states (one per layer, named AnyStateName + layer) play whatever clip AddOverrideAnyAnim gave.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimatorWrapper : AnimatorStateCallback
{
    public const string AnyStateName = "Any";

    public event Action<int> AnimStart;
    public event Action<int> AnimEnd;
    public event Action<int> AnimExit;

    [SerializeField]
    private Animator m_Anim;

    private AnimatorOverrideController m_Override;

    /// <summary>
    /// Pairs wait here until OverrideAnim applies them and then clears the list. AddOverrideAnim
    /// drops an empty name or a null clip, so neither ever gets in.
    /// </summary>
    private readonly List<KeyValuePair<string, AnimationClip>> m_PendingOverrides = new List<KeyValuePair<string, AnimationClip>>(16);

    public Animator Anim
    {
        // This falls back to GetComponent while the field is unset, so calls that come before
        // Awake still reach the animator.
        get
        {
            if (m_Anim == null)
                m_Anim = GetComponent<Animator>();
            return m_Anim;
        }
    }

    protected virtual void Awake()
    {
        if (m_Anim == null)
            m_Anim = GetComponent<Animator>();
    }

    #region AnimatorStateCallback

    public override void AnimationStart(int type, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // An event with no subscribers is null, hence the check.
        if (AnimStart != null)
            AnimStart(type);
    }

    public override void AnimationEnd(int type, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (AnimEnd != null)
            AnimEnd(type);
    }

    public override void AnimationExit(int type, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (AnimExit != null)
            AnimExit(type);
    }

    #endregion

    #region Play

    public void CrossFadeInFixedTime(int hash, float transTime, int layer)
    {
        // A fixed time of 0 starts the target state from its beginning.
        CrossFadeInFixedTime(hash, transTime, layer, 0f);
    }

    public void CrossFadeInFixedTime(int hash, float transTime, int layer, float fixedTime)
    {
        Anim.CrossFadeInFixedTime(hash, transTime, layer, fixedTime);
    }

    /// <summary>
    /// For layer 1 this hashes "Any1". AddOverrideAnyAnim uses the same string as the override key,
    /// so the state and its clip must both carry that name.
    /// </summary>
    public static int AnyStateHash(int layer)
    {
        return Animator.StringToHash(AnyStateName + layer);
    }

    /// <summary>
    /// Переход в состояние "Any" слоя, которое играет клип из AddOverrideAnyAnim.
    /// </summary>
    public void AnyCrossFadeInFixedTime(float transTime, int layer)
    {
        AnyCrossFadeInFixedTime(transTime, layer, 0f);
    }

    public void AnyCrossFadeInFixedTime(float transTime, int layer, float fixedTime)
    {
        Anim.CrossFadeInFixedTime(AnyStateHash(layer), transTime, layer, fixedTime);
    }

    public void SetLayerWeight(int layer, float weight)
    {
        Anim.SetLayerWeight(layer, weight);
    }

    public float GetLayerWeight(int layer)
    {
        return Anim.GetLayerWeight(layer);
    }

    public void SetFloat(int hash, float value, float dampTime, float deltaTime)
    {
        Anim.SetFloat(hash, value, dampTime, deltaTime);
    }

    #endregion

    #region Override

    public void AddOverrideAnim(string name, AnimationClip clip)
    {
        if (string.IsNullOrEmpty(name) || clip == null)
            return;
        m_PendingOverrides.Add(new KeyValuePair<string, AnimationClip>(name, clip));
    }

    public void AddOverrideAnim(AnimationInfo info)
    {
        AddOverrideAnim(info.Name, info.Clip);
    }

    public void AddOverrideAnim(AnimationInfo[] infos)
    {
        if (infos == null)
            return;
        for (int i = 0; i < infos.Length; i++)
            AddOverrideAnim(infos[i]);
    }

    /// <summary>
    /// Клип для состояния "Any" слоя layer.
    /// </summary>
    public void AddOverrideAnyAnim(AnimationClip clip, int layer)
    {
        // The pair is applied at once, together with any pairs already pending.
        AddOverrideAnim(AnyStateName + layer, clip);
        OverrideAnim();
    }

    /// <summary>
    /// Применяет все накопленные подмены клипов.
    /// </summary>
    public void OverrideAnim()
    {
        // With nothing pending, the animator's controller is left untouched.
        if (m_PendingOverrides.Count == 0)
            return;
        Animator anim = Anim;
        if (anim == null)
        {
            // Without an animator or a controller, the pending pairs are dropped, not kept for a
            // later call.
            m_PendingOverrides.Clear();
            return;
        }
        // The cached override is reused only while the animator still runs it. If the controller
        // was swapped elsewhere, it is looked up again.
        if (m_Override == null || anim.runtimeAnimatorController != m_Override)
        {
            RuntimeAnimatorController current = anim.runtimeAnimatorController;
            // A controller that is already an override controller is edited in place rather than
            // wrapped a second time.
            m_Override = current as AnimatorOverrideController;
            if (m_Override == null)
            {
                if (current == null)
                {
                    m_PendingOverrides.Clear();
                    return;
                }
                // Otherwise the current controller is wrapped once and the wrapper is put on the
                // animator, so later calls take the cached branch.
                m_Override = new AnimatorOverrideController(current);
                anim.runtimeAnimatorController = m_Override;
            }
        }
        // Pairs are set in the order they were added, so a later clip for the same name replaces
        // an earlier one.
        for (int i = 0; i < m_PendingOverrides.Count; i++)
            m_Override[m_PendingOverrides[i].Key] = m_PendingOverrides[i].Value;
        m_PendingOverrides.Clear();
    }

    #endregion
}
