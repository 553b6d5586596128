/*
 * Animator state behaviours forward enter, end and exit events, each tagged with LocalType, to an
 * AnimatorStateCallback on the animator's object. The end event fires once, when normalized time
 * first reaches NormalTime. AnimationData stores one crossfade request, by hash or by name, and
 * replays it on an Animator.
 */
using UnityEngine;

public class AnimatorStateEvents : StateMachineBehaviour
{
    public bool Start;
    public bool Exit;
    public bool End;
    public int Type;
    public float NormalTime;

    /// <summary>
    /// Makes the end event fire once per state visit; it is cleared on both enter and exit.
    /// </summary>
    private bool flagEnd;

    protected virtual int LocalType => Type;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        flagEnd = false;
        // Clamps the threshold to [0, 1]; 1.3 becomes 1. Looping states keep raising
        // normalizedTime past 1, so the threshold is still reached.
        NormalTime = NormalTime < 0 ? 0 : NormalTime > 1 ? 1 : NormalTime;

        if (!Start) return;

        // The callback is looked up once and cached. If the component is missing, no event is sent
        // and the lookup is tried again next time.
        if (m_Anim == null)
            m_Anim = animator.gameObject.GetComponent<AnimatorStateCallback>();

        if (m_Anim != null) m_Anim.AnimationStart(LocalType, stateInfo, layerIndex);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!End || flagEnd) return;

        if (stateInfo.normalizedTime >= NormalTime)
        {
            flagEnd = true;

            if (m_Anim == null)
                m_Anim = animator.gameObject.GetComponent<AnimatorStateCallback>();

            if (m_Anim != null) m_Anim.AnimationEnd(LocalType, stateInfo, layerIndex);
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        flagEnd = false;

        if (!Exit) return;

        if (m_Anim == null)
            m_Anim = animator.gameObject.GetComponent<AnimatorStateCallback>();

        if (m_Anim != null) m_Anim.AnimationExit(LocalType, stateInfo, layerIndex);
    }

    private AnimatorStateCallback m_Anim;
}

/// <summary>
/// A default-constructed value has isPlay false, so Set does nothing until Play is set. Both
/// constructors clamp a negative layer to 0.
/// </summary>
public struct AnimationData
{
    private bool isPlay;

    private string name;
    private float transDurat;

    public int layer;
    private float time;

    private bool isFixed;

    public bool isHash;
    public int hash;

    public AnimationData(int _hash, float _transDurat, int _layer, float _time, bool _isFixed)
    {
        if (_layer < 0)
            _layer = 0;
        hash = _hash;
        transDurat = _transDurat;
        isHash = true;
        layer = _layer;
        isFixed = _isFixed;
        time = _time;
        name = null;
        isPlay = true;
    }

    public AnimationData(string _name, float _transDurat, int _layer, float _time, bool _isFixed)
    {
        if (_layer < 0)
            _layer = 0;
        hash = 0;
        transDurat = _transDurat;
        isHash = false;
        layer = _layer;
        isFixed = _isFixed;
        time = _time;
        name = _name;
        isPlay = true;
    }

    /// <summary>
    /// isFixed picks CrossFadeInFixedTime, which takes durations in seconds, or CrossFade, which
    /// takes normalized durations. isHash picks the hash overload or the name overload.
    /// </summary>
    public void Set(Animator anim)
    {
        if (!isPlay)
            return;

        if (isFixed)
        {
            if (isHash)
                anim.CrossFadeInFixedTime(hash, transDurat, layer, time);
            else
                anim.CrossFadeInFixedTime(name, transDurat, layer, time);
        }
        else if (isHash)
            anim.CrossFade(hash, transDurat, layer, time);
        else
            anim.CrossFade(name, transDurat, layer, time);
    }

    public bool Play
    {
        get => isPlay;
        set => isPlay = value;
    }
}
