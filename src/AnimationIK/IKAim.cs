/*
 * Turns a humanoid's spine and chest so that the forward axis of AimTransform points at the world
 * point IKPosition. The two bones come from SetAnimator on a human Animator or from serialized
 * fields. GetBone returns them by HumanBodyBones index. ManualUpdate does the turning, and
 * GetTypeUpdate tells the caller which update phase to run it in.
 */
using System;
using UnityEngine;
namespace AnimationIK
{
	[Serializable]
	public class IKAim : IWrapperIK
	{
		#region Поля
		[SerializeField]
		private Transform m_Spine;
		
		[SerializeField]
		private Transform m_Chest;

		/// <summary>
		/// Blend factor for the spine turn in ManualUpdate: 0 leaves the spine as it is and 1
		/// applies the full correction. The chest turn does not use it.
		/// </summary>
		public float Weight = 0.5f;

		public Transform AimTransform;

		[NonSerialized]
		public Vector3 IKPosition;

		[SerializeField]
		private TypeUpdate m_TypeUpdate = TypeUpdate.LateUpdate;
		
		/// <summary>
		/// Only gates ManualUpdate: a value at or below 0 skips the whole pass, and a value above 0
		/// does not scale the result.
		/// </summary>
		[Range(0f,1f)]
		public float IKPositionWeight = 1;

		#endregion
		#region IIKPart implementation
		public TypeUpdate GetTypeUpdate
		{
			get
			{
				return m_TypeUpdate;
			}
		}



		public bool IsEndMove
		{
			get
			{
				return true;
			}
		}
		#endregion
		#region IWrapperIK implementation

		/// <summary>
		/// Takes the int value of a HumanBodyBones member and answers only Chest and Spine; any
		/// other value logs an error and returns null.
		/// </summary>
		public UnityEngine.Transform GetBone (int bone)
		{
			var v = (HumanBodyBones)bone;
			if(v == HumanBodyBones.Chest)
			{
				return m_Chest;
			}
			else
			{
				if(v == HumanBodyBones.Spine)
				{
					return m_Spine;
				}
				else
				{
					Debug.LogError("Не поддерживаю такую " + bone);
					return null;
				}
			}

		}


		
		public void SetAnimator (Animator anim)
		{
			// A non-human avatar leaves both bone references unchanged.
			if(anim.avatar.isHuman)
			{
				m_Spine = anim.GetBoneTransform(HumanBodyBones.Spine);
				m_Chest= anim.GetBoneTransform(HumanBodyBones.Chest);
			}
		}
		
		public void Reset ()
		{
		}
		
		public void ManualUpdate ()
		{
			if(IKPositionWeight <= 0f)
			{
				return;
			}
			if(AimTransform == null)
			{
				
				return;
			}
			// Three passes. Each pass re-reads AimTransform after the previous turns, so if the
			// aim transform moves with these bones, the remaining error shrinks with every pass.
			for(int i = 0;i < 3 ; i++)
			{
				// vecAim ends up as IKPosition minus the aim position, the direction the aim axis
				// should take.
				var vecAim = AimTransform.position;
				
				vecAim.x = IKPosition.x - vecAim.x;
				
				vecAim.y = IKPosition.y - vecAim.y;
				
				vecAim.z = IKPosition.z - vecAim.z;
				
				
				
				var q1 = AimTransform.rotation;

				// The local +Z axis of q1 in world space, i.e. q1 * Vector3.forward written out as
				// (2(xz+wy), 2(yz-wx), 1-2(x²+y²)); the identity rotation gives (0,0,1).
				Vector3 dir = new Vector3
				{
					x = (q1.x * (q1.z + q1.z) + q1.w * (q1.y + q1.y)),

					y = (q1.y * (q1.z + q1.z) - q1.w * (q1.x + q1.x)),

					z = (1 - (q1.x * (q1.x + q1.x) + q1.y * (q1.y + q1.y)))
				};

				var qd = Quaternion.FromToRotation(dir, vecAim);

				var q2 = m_Spine.rotation;
				Quaternion res;
		
				// Hamilton product qd * q2, so the world-space correction is applied on top of the
				// bone's current rotation.
				res.x = (qd.w * q2.x + qd.x * q2.w + qd.y * q2.z - qd.z * q2.y);
				
				res.y = (qd.w * q2.y + qd.y * q2.w + qd.z * q2.x - qd.x * q2.z);
				
				res.z = (qd.w * q2.z + qd.z * q2.w + qd.x * q2.y - qd.y * q2.x);
				
				res.w = (qd.w * q2.w - qd.x * q2.x - qd.y * q2.y - qd.z * q2.z);


                m_Spine.rotation = Quaternion.Slerp(q2, res, Weight);

				vecAim = AimTransform.position;
				
				vecAim.x = IKPosition.x - vecAim.x;
				
				vecAim.y = IKPosition.y - vecAim.y;
				
				vecAim.z = IKPosition.z - vecAim.z;

				q1 = AimTransform.rotation;
				
				dir.x = (q1.x * (q1.z + q1.z) + q1.w * (q1.y + q1.y));
				
				dir.y = (q1.y * (q1.z + q1.z) - q1.w * (q1.x + q1.x));
				
				dir.z = (1 - (q1.x * (q1.x + q1.x) + q1.y * (q1.y + q1.y)));


				qd = Quaternion.FromToRotation(dir, vecAim);

                q2 = m_Chest.rotation;
				
				res.x = ((qd.w * q2.x + qd.x * q2.w + qd.y * q2.z - qd.z * q2.y));
				
				res.y = ((qd.w * q2.y + qd.y * q2.w + qd.z * q2.x - qd.x * q2.z));
				
				res.z = ((qd.w * q2.z + qd.z * q2.w + qd.x * q2.y - qd.y * q2.x));
				
				res.w = ((qd.w * q2.w - qd.x * q2.x - qd.y * q2.y - qd.z * q2.z));

				
				// The chest takes the full correction, with no Slerp by Weight.
				m_Chest.rotation = res;
			}

		}
		#endregion




	}
}
