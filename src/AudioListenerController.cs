/*
 * Copies the position and rotation reported by the target into this singleton's transform. It does
 * this in LateUpdate, after the target's own movement for the frame has run. SetTarget must be
 * called before the first LateUpdate.
 */
using UnityEngine;

public class AudioListenerController : MonoSingleton<AudioListenerController>
{
	private Transform selfTransform;
	
	#region target
	private ITransform m_Target;
	#endregion
	
	protected override void OnAwake()
	{
		selfTransform	= transform;
	}
	
	#region target
	public void SetTarget(ITransform target)
	{
		m_Target = target;
	}
	#endregion
	
	private void LateUpdate()
	{
		Vector3 p;
		Quaternion r;
		m_Target.GetInfo(out p, out r, true);
		selfTransform.position  = p;
		selfTransform.rotation = r;
	}
}
