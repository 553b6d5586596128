/*
 * Tracks the crosshair's current target and raises SetTargetEvent only when it switches between
 * having a target and having none; clearing the target also calls DeactivateCrosshair. Start
 * caches the main camera's transform.
 */
using UnityEngine;
using System;

public class TargetCrosshair : MonoBehaviour
{
	public struct Args
	{
		public bool IsTarget;
		public Transform Target;
	}

	public event Action<Args> SetTargetEvent;
	
		#region cache
	Transform MotionCameraTransform;
	Transform ParentForTargetsTransform;
	#endregion

	//Target cache
	Transform targetTransform;

	RectTransform[] crosshairCorners;
	Vector2[] cornersStartPos;
	Vector3 upVector = Vector3.up;
	private bool m_DirtyIsTarget;
	
	void Awake()
	{
	}
	
	void Start()
	{
		MotionCameraTransform = CameraUtillity.GetMainCamera().transform;
	}

	/// <summary>
	/// The stored target is replaced on every call, but moving from one target to another raises no
	/// event. Because m_DirtyIsTarget starts false, a first call with null only stores it.
	/// </summary>
	public void SetTarget(Transform tform)
	{
		targetTransform = tform;

		bool isTarget = tform != null;

		if (m_DirtyIsTarget == isTarget)
		{
			return;
		}

		if (isTarget)
		{
			
		}
		else
		{
			DeactivateCrosshair();
		}
		

		m_DirtyIsTarget = isTarget;

		if (SetTargetEvent != null)
		{
			Args arg = new Args { IsTarget = isTarget, Target = targetTransform };

			SetTargetEvent(arg);
		}
	}

	public void DeactivateCrosshair()
	{

	}
}
