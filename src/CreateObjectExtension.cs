/*
 * Finds or creates a named child under a humanoid bone. A null name or unmapped bone yields null.
 * An existing child is reused only when ignoreDublicate is false.
 */
using UnityEngine;

public static class CreateObjectExtension
{
    public static Transform SetObjectOnBone(
    this Animator anim, 
    string _name,
    HumanBodyBones bone,
    Vector3 localPos = default(Vector3),
    bool ignoreDublicate = true
    )
    {
        if(_name == null)
            return null;

        var parenTf = anim.GetBoneTransform(bone);
        if(parenTf == null)
            return null;

        Transform obj = null;

        if (!ignoreDublicate)
            obj = parenTf.FindTF(_name);

        if (obj == null)
        {
            obj = CreateObject(parenTf, _name);
            obj.localPosition = localPos;
        }

        return obj;
    }

    public static Transform CreateObject(Transform parent, string _name)
    {
        var go = new GameObject(_name);
        var goTf = go.transform;
        // SetParent with true keeps the world pose, then zeroing localPosition puts the object at
        // the bone's origin.
        goTf.SetParent(parent, true);
        goTf.localPosition = Vector3.zero;

        return goTf;
    }
}
