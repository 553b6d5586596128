/*
 * Holds per-motorcycle sets of animation entries and exposes the most recently awoken instance
 * through the static I. On Awake each set's length is checked against MotoAnimation.SIZE. Valid
 * sets have their entry names overwritten slot by slot, so lookups by MotoAnimation index always
 * find the same fixed names whatever was typed in the inspector.
 */
using UnityEngine;

public class MotoAnimationClips : MonoBehaviour {

    [System.Serializable]
    public struct AnimationArray
    {
        public string Name;
        public AnimationInfo[] AnimationClips;
    }

    [System.Serializable]
    public struct AnimationStructure
    {
        public AnimationClip Clip;
    }

    public AnimationArray[] AnimationArrays;
    public static MotoAnimationClips I;

    void Awake()
    {
        I = this;
        for (int i = 0; i < AnimationArrays.Length; i++)
        {
            // A set of the wrong length is only logged and keeps its names, because writing by
            // fixed slot could run past the end of a shorter array.
            if (AnimationArrays[i].AnimationClips.Length != (int)MotoAnimation.SIZE)
            {
                Debug.LogError("Animations list for " + AnimationArrays[i].Name + " Moto is not correct! Check it!");
            }
            else
            {
                AnimationArrays[i].AnimationClips[(int)MotoAnimation.SIT_DOWN_DRIVER].Name = "SitDown_Driver";
                AnimationArrays[i].AnimationClips[(int)MotoAnimation.SIT_DRIVER].Name = "Sit_Driver";
                AnimationArrays[i].AnimationClips[(int)MotoAnimation.SIT_DOWN_PASS].Name = "SitDown_Pass";
                AnimationArrays[i].AnimationClips[(int)MotoAnimation.SIT_PASS].Name = "Sit_Pass";
                AnimationArrays[i].AnimationClips[(int)MotoAnimation.FALL].Name = "Fall";
                AnimationArrays[i].AnimationClips[(int)MotoAnimation.DROP].Name = "Drop";
            }
        }
    }
}
