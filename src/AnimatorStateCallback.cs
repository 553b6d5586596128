/*
 * Receives the events that AnimatorStateEvents behaviours send from animator states: start, end
 * (normalized time reached) and exit, each tagged with the behaviour's Type.
 */
using UnityEngine;

public abstract class AnimatorStateCallback : MonoBehaviour
{
    public abstract void AnimationStart(int type, AnimatorStateInfo stateInfo, int layerIndex);

    public abstract void AnimationEnd(int type, AnimatorStateInfo stateInfo, int layerIndex);

    public abstract void AnimationExit(int type, AnimatorStateInfo stateInfo, int layerIndex);
}
