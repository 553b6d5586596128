/*
 * Drives a mission companion each frame. In Follow mode it picks idle, walk or run by its distance
 * to m_Target, and it joins the target's vehicle as a passenger while the target is in one. It
 * also relays fight targets to the character's combat control. Start caches the CharacterInfo and
 * its transform, which Follow, Shoot and ChangeTypeMove rely on.
 */
using UnityEngine;

namespace PrilaVan
{
    public class MissionAI : MonoBehaviour, MasterAI.IMyMasterAI
    {
        public bool VisibleDebug;


        public enum TemporaryKostilBehaviour
        {
            NotFollow,
            Follow
        }


		Transform m_FightTarget;
		public Transform FightTarget
		{
			get
			{
				return m_FightTarget;
			}
			set
			{
				// Assigning the character's own transform is ignored; null stops shooting, and any
				// other transform starts shooting at it.
				if (value == m_Transform)
				{
					return;
				}

				if (value != null)
				{
					m_FightTarget = value;
					Shoot(m_FightTarget);
				}
				else
				{
					m_FightTarget = null;
					StopShhot();
				}
			}
		}

		[SerializeField]
		Transform m_Target;

        CharacterInfo m_Character;
        Transform m_Transform;
		/// <summary>
		/// Defaults to NotFollow, so Follow does nothing until SetBehaviour(Follow) is called.
		/// </summary>
		TemporaryKostilBehaviour m_Behaviour;

        public MasterAI.GroupBehavior GetBehavior()
        {
			return MasterAI.GroupBehavior.NoChange;
        }

		public void SetFightTarget(Transform target)
		{
			FightTarget = target;
		}

		public void SetBehaviour(TemporaryKostilBehaviour behaviour)
		{
			m_Behaviour = behaviour;
		}

        public void SetBehaviour(MasterAI.GroupBehavior behaviour)
        {
        }

		public void SetTarget(Transform target)
		{
			m_Target = target;
		}

		private void ChangeTypeMove(TypeLinearMove type)
		{
			m_Character.AI.TypeMove = type;
		}

		Transform LastTarget;

		public void Follow()
        {
			if (m_Behaviour == TemporaryKostilBehaviour.Follow)
			{
				Vector3 forCorutine = m_Transform.position;
				Vector3 targetPoint = m_Target.position;

				// Squared distance, so the thresholds 4 and 50 mean 2 and about 7.07 units: at 3
				// units it gives 9 and walking, at 8 units it gives 64 and running.
				float error = (targetPoint.x - forCorutine.x) * (targetPoint.x - forCorutine.x) +
							(targetPoint.y - forCorutine.y) * (targetPoint.y - forCorutine.y) +
							(targetPoint.z - forCorutine.z) * (targetPoint.z - forCorutine.z);

				if (error > 4)
				{
					if (error > 50)
					{
						ChangeTypeMove(TypeLinearMove.Run);

					}
					else ChangeTypeMove(TypeLinearMove.Walk);

				}
				else ChangeTypeMove(TypeLinearMove.Idle);

				// The target's CharacterInfo is looked up only when m_Target changes.
				if (m_Target != LastTarget)
				{
					LastTarget = m_Target;
					TargetCharacter = m_Target.GetComponent<CharacterInfo>();
				}

				// Runs every frame while the target is in a vehicle and requests a passenger seat
				// each time.
				if (TargetCharacter != null && TargetCharacter.VehicleControl.CharInVehicle)
				{
					var veh = TargetCharacter.VehicleControl.GetCurrentVehicle();

					if (veh != null)
					{
						var details = veh.Details;
						details.AddPassenger(gameObject, TypeOfPassengers.NoMatter, true);
					}
					else
						Debug.LogError("veh = null");
				}
			}
		}

        public void SetDesireSpeed(TypeLinearMove type, bool priority)
        {
			// Without priority, a request replaces the current move type only with a lower enum
			// value.
			if (priority)
			{
				ChangeTypeMove(type);
			}
			else if (type < m_Character.AI.TypeMove)
			{
				ChangeTypeMove(type);
			}
        }

        void Start()
        {
            m_Character = GetComponent<CharacterInfo>();
            m_Transform = m_Character.TF;
        }

		public void Shoot(Transform target)
		{
			var info = m_Character.CombatControl;
			info.Target = target;
			info.InputData.Attack = 1;
		}

		public void StopShhot()
		{
			var info = m_Character.CombatControl;
			info.Target = null;
		}

        void Update()
        {
			this.Follow ();
        }

		CharacterInfo TargetCharacter;
    }
}
