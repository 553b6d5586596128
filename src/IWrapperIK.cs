/*
 * Manually updated IK wrapper with animator setup, reset, an end-move flag and its update type.
 */
using UnityEngine;

 public interface IWrapperIK 
 {
    bool IsEndMove {get;}
    
    TypeUpdate GetTypeUpdate { get; }

    void ManualUpdate();

    void SetAnimator(Animator anim);

    void Reset();
 }
