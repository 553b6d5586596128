/*
 * Drives Unity Animator inverse kinematics through a list of IWrapperIK objects held by a
 * MonoBehaviour. RegisterIK gives each wrapper this object's Animator and stores the wrapper once.
 * OnAnimatorIK, Update and LateUpdate then each call ManualUpdate on the wrappers whose
 * GetTypeUpdate names that callback. IKWrapperElement ramps a goal or hint weight up to a target
 * weight or down to zero and applies it, UnitLookIK fades the head look-at weight, and LocalIK
 * builds and registers five hand, elbow and foot elements. Awake fetches the Animator before any
 * registration, and OnDisable resets every wrapper.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IKController : MonoBehaviour {
	public enum TypeDefaultBone {
		Goal = 0,
		Hint = 1
	}

	/// <summary>
	/// Per-bone IK data: target transforms, target weights (wPos, wRot), ramp speeds, the weights
	/// currently applied (stepPos, stepRot) and whether the bone is applied at all (useObj).
	/// </summary>
	public struct ForBone {
		public Transform forPos;
		public Transform forRot;
		public float 
			wPos,wRot,     // Weight
			spdPos,spdRot,
			stepPos,stepRot;
		public bool useObj;
	}

	/// <summary>
	/// Wraps one AvatarIKGoal or AvatarIKHint, chosen by type and the integer TypeBone, and moves
	/// its applied weight toward the target weight while On is 1 or toward zero while On is -1.
	/// </summary>
	public class IKWrapperElement : IWrapperIK {

		private int On;
		private TypeDefaultBone type;
		private bool EndMove;
		private ForBone Bone;

		private int TypeBone;
		private Animator  animator;
		
		private Action callback;
		private TypeUpdate typeUpdate;
		
		/// <summary>
		/// A new element ramps up, starts inactive and has no targets; the callback fires once each
		/// time a ramp finishes.
		/// </summary>
		public IKWrapperElement (TypeDefaultBone _type,int typeBone,TypeUpdate _typeUpdate,Action cb = null) {
			TypeBone = typeBone;
			type = _type;
			callback = cb;
			On = 1;
			typeUpdate = _typeUpdate;
			Bone = new ForBone();
		}

		/// <summary>
		/// A speed at or below zero makes the weight snap to its end value on the next update. This
		/// does not set Active, so the element stays idle until Active is set.
		/// </summary>
		public void SetPosition(Transform obj, float speed = -1f,float weight = 1f) {
			Bone.forPos = obj;
			Bone.spdPos = speed;
			Bone.wPos = weight;
		}

		public void SetRotation(Transform obj, float speed = -1f,float weight = 1f) {
			Bone.forRot = obj;
			Bone.spdRot = speed;
			Bone.wRot = weight;
		}

		public void SetPosAndRot(Transform obj,bool active = false, float speed = -1f,float weight = 1f) {
			Bone.forPos = obj;
			Bone.spdPos = speed;
			Bone.wPos = weight;
			Bone.forRot = obj;
			Bone.spdRot = speed;
			Bone.wRot = weight;
			Active = active;
		}

		public void SetCallBack(Action cb) {
			callback = cb;
		}

		public TypeUpdate GetTypeUpdate { get {return typeUpdate;} }

		public bool IsEndMove {
			get {return EndMove;}
		}

		public void SetAnimator(Animator anim) {
			animator = anim;
		}

		public void ManualUpdate() {

			// Inactive elements skip both the ramping and the Animator calls.
			if(!Bone.useObj)
				return;

			if(!EndMove) {
				// Example: spdPos 2 and wPos 1 with a delta of 0.1 per call gives 0.2, 0.4 and so
				// on, reaching 1 on the fifth call, where it is clamped.
				Bone.stepPos +=  Bone.spdPos * TimeManager.TimeDeltaTime * On ;
				Bone.stepRot += Bone.spdRot * TimeManager.TimeDeltaTime * On ;

				bool endPos = Bone.spdPos<=0f ,endRot = Bone.spdRot<=0f;

				if(On == 1) {
					if (!endPos) endPos = Bone.stepPos >=Bone.wPos;
					if(!endRot) endRot = Bone.stepRot >=Bone.wRot;
					if(endPos) Bone.stepPos = Bone.wPos;
					if(endRot) Bone.stepRot = Bone.wRot;
				}
				else {
					if (!endPos) endPos =Bone.stepPos <=0f;
					if(!endRot) endRot = Bone.stepRot <=0f;
					if(endPos) Bone.stepPos = 0f;
					if(endRot) Bone.stepRot = 0f;
				}

				// EndMove stays true until DirectionIK is set or Reset is called, so the callback
				// fires once per ramp.
				if(endPos && endRot) {
					EndMove = true;
					if(callback != null) callback();
				}
			}

			if(type == TypeDefaultBone.Goal) {
				bool haveObjPos = Bone.forPos != null;
				// TypeBone holds an AvatarIKGoal value for Goal elements and an AvatarIKHint value
				// otherwise, as LocalIK sets them up.
				AvatarIKGoal goal = (AvatarIKGoal)TypeBone;
				if (haveObjPos) {
					animator.SetIKPositionWeight(goal, Bone.stepPos);
					animator.SetIKPosition(goal, Bone.forPos.position);
				}

				bool haveObjRot = Bone.forRot != null;
				if(haveObjRot) {
					animator.SetIKRotationWeight(goal,Bone.stepRot); // weight >0
					animator.SetIKRotation(goal, Bone.forRot.rotation);
				}

				// An element left with no target transform deactivates itself here.
				Bone.useObj = haveObjPos || haveObjRot;
			}
			else {
				// Hints take only a position, so forRot is ignored for them.
				Bone.useObj = Bone.forPos != null;
				if(Bone.useObj) {
					animator.SetIKHintPositionWeight((AvatarIKHint)TypeBone, Bone.stepPos);
					animator.SetIKHintPosition((AvatarIKHint)TypeBone, Bone.forPos.position);
				}
			}
		}

		public bool Active {
			get {return Bone.useObj;}
			set {Bone.useObj = value;}
		}

		public bool DirectionIK {
			get {return On == 1;}
			set {
				// Clearing EndMove restarts ramping from the current weights in the new direction.
				On = value ? 1 : -1;
				EndMove = false;
			}
		}

		public void Reset() {
			EndMove = false;
			Bone.stepPos = 0f;
			Bone.stepRot = 0f;
		}
	}

	[Serializable]
	public class UnitLookIK : IWrapperIK {
		public float 
			Eyes, 
			Body,
			Head;
		private float
			StepEyes, 
			StepBody,
			StepHead;
		
		private bool endMove;
		private Animator animator;
		private Transform PointTarget;
		private TypeUpdate typeUpdate;
		public bool LookOn;
		
		private float speed;
		public float Weight = 1f,
			Clamp = 0.5f;
		private float StepW = 1f;
		
		public UnitLookIK(Animator anim) {
			SetAnimator(anim);
		}

		public bool IsEndMove { get { return endMove; } }

		/// <summary>
		/// Uses the transform returned by value.FindAimTF("AimPoint") and falls back to value
		/// itself when that is null; null clears the target.
		/// </summary>
		public Transform Target { 
			set {
				if(PointTarget != value) {
					bool find = value == null;
					PointTarget = find ? null :  value.FindAimTF("AimPoint");
					if(!find && PointTarget == null)
						PointTarget = value;
				}
			}
		}

		public TypeUpdate GetTypeUpdate { get {return typeUpdate;} }

		public void SetAnimator(Animator anim) {
			animator = anim;
			typeUpdate = TypeUpdate.OnAnimatorIK;
			speed = 0.2f;
		}

		/// <summary>
		/// While LookOn, Head rises by speed times the delta on each call; at speed 0.2 it goes
		/// from 0 to 1 over five units of delta. With LookOn false it falls back, and once it
		/// reaches zero the target is dropped, which ends the look-at calls.
		/// </summary>
		public void ManualUpdate() {

			if(PointTarget == null) {
				if(endMove) 
					Reset();
				return;
			}
			
			if(LookOn) {
				// switch on
				if(Head < 1f) {
					Head +=speed * TimeManager.TimeDeltaTime;
				}
			}
			else if(!LookOn) {
				// switch off
				if(Head > 0) {
					Head -=speed * TimeManager.TimeDeltaTime;
				}
				else
					PointTarget = null;
			}

			if(PointTarget != null) {
				animator.SetLookAtWeight(Weight,Body,Head,Eyes,Clamp);
				animator.SetLookAtPosition(PointTarget.position);
			}
		}

		public void Reset() {
			endMove = false;
			LookOn = false;
		}
	}

	public class LocalIK {
		public IKWrapperElement // left
			leftHand,
			leftElbow,
			leftFoot;

		public IKWrapperElement // right
			rightHand, 
			rightElbow;

		private IKWrapperElement[] array;

		/// <summary>
		/// Each element is created and registered with the given controller, which passes it that
		/// controller's Animator.
		/// </summary>
		public LocalIK(IKController ik) {

			rightHand = new IKWrapperElement(TypeDefaultBone.Goal, (int)AvatarIKGoal.RightHand, TypeUpdate.OnAnimatorIK);
			rightElbow = new IKWrapperElement(TypeDefaultBone.Hint, (int)AvatarIKHint.RightElbow, TypeUpdate.OnAnimatorIK);

			leftHand = new IKWrapperElement(TypeDefaultBone.Goal, (int)AvatarIKGoal.LeftHand, TypeUpdate.OnAnimatorIK);
			leftElbow = new IKWrapperElement(TypeDefaultBone.Hint, (int)AvatarIKHint.LeftElbow, TypeUpdate.OnAnimatorIK);

			leftFoot = new IKWrapperElement(TypeDefaultBone.Goal, (int)AvatarIKGoal.LeftFoot, TypeUpdate.OnAnimatorIK);
			
			array = new IKWrapperElement[]{ 
				rightHand, rightElbow,
				leftHand, leftElbow,
				leftFoot
			};
			
			ik.RegisterIK(rightHand);
			ik.RegisterIK(rightElbow);
			ik.RegisterIK(leftHand);
			ik.RegisterIK(leftElbow);
			ik.RegisterIK(leftFoot);
		}

		/// <summary>
		/// Toggles all five elements in the order of array.
		/// </summary>
		public void ActiveAll(bool status) {
			for(int i =0; i < array.Length;i++) {
				array[i].Active = status;
			}
		}
	}
	
	private Animator anim;
	
	public UnitLookIK tl;
	public AnimationIK.IKAim AimIK;
	
	/// <summary>
	/// Local IK for the model
	/// </summary>
	public LocalIK Local;

	List<IWrapperIK> IKs = new List<IWrapperIK>(5);
	
	/// <summary>
	/// Duplicates are ignored, so a wrapper receives SetAnimator only once.
	/// </summary>
	public void RegisterIK(IWrapperIK ik) {
		if(!IKs.Contains(ik)) {
			ik.SetAnimator(anim);
			IKs.Add(ik);
		}
	}

	public void UnRegisterIK(IWrapperIK ik) {
		if(IKs.Contains(ik)) {
			ik.SetAnimator(null);
			IKs.Remove(ik);
		}
	}
	
	/// <summary>
	/// The Animator is fetched first because InitLocalIK and the two RegisterIK calls pass it to
	/// every wrapper.
	/// </summary>
	private void Awake() {
		anim = GetComponent<Animator>();

		InitLocalIK ();

		RegisterIK(tl);
		RegisterIK(AimIK);
	}

	void OnDisable() {
		for(int i = IKs.Count -1; i >=0; i--)
			IKs[i].Reset();
	}
	
	void OnAnimatorIK(int indLayer) {
		IWrapperIK ik;
		// Iterating from the end lets a wrapper unregister itself during ManualUpdate without
		// skipping the wrappers not yet visited.
		for(int i = IKs.Count -1; i >=0; i--) {
			ik = IKs[i];
			if(ik.GetTypeUpdate == TypeUpdate.OnAnimatorIK) ik.ManualUpdate();
		}
	}
	
	void Update() {
		IWrapperIK ik;
		for(int i = IKs.Count -1; i >=0; i--) {
			ik = IKs[i];
			if(ik.GetTypeUpdate == TypeUpdate.Update) ik.ManualUpdate();
		}
	}
	
	void LateUpdate() {
		IWrapperIK ik;
		for(int i = IKs.Count -1; i >=0; i--) {
			ik = IKs[i];
			if(ik.GetTypeUpdate == TypeUpdate.LateUpdate) ik.ManualUpdate();
		}
	}
	
	void InitLocalIK() {
		Local = new LocalIK(this);
	}
}
