/*
 * Animator helpers: find a named transform below a humanoid bone, and test whether the controller
 * declares a parameter by name or by hash through a linear scan of its parameters.
 */
using UnityEngine;

public static class AnimatorExtensions
{
	public static Transform FindAnimTF(
		this Animator thisAnim, 
		string _name, 
		HumanBodyBones bone, 
        bool include = false)
    {
        var tf = thisAnim.GetBoneTransform(bone);
        // The bone is null when it is not mapped on this rig.
        if(tf == null)
            return null;

        return tf.FindTF(_name, include);
    }

#region Parameter
    public static bool HasParameterEx(this Animator anim, string _name)
    {
		foreach(var p in anim.parameters)
		{
			if (p.name == _name)
				return true;
		}

        return false;
    }

    public static bool HasParameterEx(this Animator anim, int hash)
    {
		foreach(var p in anim.parameters)
		{
			if (p.nameHash == hash)
				return true;
		}

        return false;
    }
#endregion
}
