/*
 * Editor context-menu helpers that reparent Target under this transform. The second one zeros
 * Target's local position in its old parent's space first, and the reparenting then keeps it there
 * in world space when WorldStays is true.
 */
using UnityEngine;

public class ScriptForTest : MonoBehaviour 
{
	public Transform Target;
	public bool WorldStays = true;

	[ContextMenu("SetParent")]
	void SetParent()
	{
		if (Target == null) return;

		Target.SetParent(transform, WorldStays);
	}

	[ContextMenu("SetParentWithLocalPos")]
	void SetParent2()
	{
		if (Target == null) return;
		Target.localPosition = Vector3.zero;
		Target.SetParent(transform, WorldStays);
	}
}
