/*
 * Drives one squad member. On each m_Timer tick it heads for its cover or formation slot, then
 * chooses flank, cover or follow, either from a static 4-4-1 network shared by all members or at
 * random. While it has no target, a faster timer scans the sphere around it for enemies or objects
 * of interest. With a target, it attacks when a raycast reaches it and rescans when it does not.
 * Cover slots are shared CoverBase objects whose occupied flag MainCover sets and clears. Awake
 * must run first, since most methods use m_Character.
 */
namespace MasterAI
{
	using PrilaVan;

	using UnityEngine;
	using System;
	using System.Collections.Generic;

	public class MemberAI : MonoBehaviour, IMyMasterAI
	{
		#region Fields
		public Action<Transform> OnEnemyFound;
		public Action<Transform> SetGlobalFightTarget;
		static bool saved;
		
		CoverBase m_MainCover;
		
		const int C_FlangRes = 0;
		const int C_CoverRes = 1;
		const int C_FollowRes= 2;

		/// <summary>
		/// Output targets of the network: the static constructor trains toward them, and
		/// GetBehaviour accepts an output within 0.02 of either.
		/// </summary>
		const float C_Flang = 0.1f;
		const float C_Cover = 0.5f;
		const float C_Follow = 1f;

		/// <summary>
		/// Reused overlap buffer; when a scan fills every slot, FindCover and FindEnemy replace it
		/// with the full result of the allocating call.
		/// </summary>
		Collider[]      hitColliders = new Collider[ 50 ];
		
		List<TestCover> m_Covers     = new List<TestCover>();
		/// <summary>
		/// FindCover fills lt and list in the same order, so an index found in lt selects the
		/// CoverAngle at that index in list.
		/// </summary>
		List<Transform> lt           = new List<Transform>();
		List<CoverAngle> list        = new List<CoverAngle>();
		List<CoverBase> covers       = new List<CoverBase>();
		
		MasterTimer     m_Timer          = new MasterTimer( 0f, 1f, 1f );
		MasterTimer     m_FindTargetTimer= new MasterTimer( 0f, 0.2f, 1f );

		int m_LayerMask = -1;
		
		static Network  m_AiNet;

		IFormation      m_Formation      = new LineFormation();
		ILife           m_LifeTransform;
		Collider        m_Collider;
		Transform       m_Transform;
		CharacterInfo   m_Character;

		string  m_GroupType;
		int     m_PositionInFormation;

		GroupBehavior   m_Behavior;

		bool            m_InCover;
		bool            m_StopFollow;

		[SerializeField]
			bool m_Clever         = true;
		[SerializeField]
			bool        m_VisibleDebug;
		[SerializeField]
			int         m_Rank;
		[SerializeField]
			CharacterInfo  m_Commander;
		[SerializeField]
			float       m_LineSightLength = 50f;

		static TestCover.MathMethod gs;
		static TestCover.MathMethod gt;
		#endregion
		#region Properties
		public float LineSightLength
		{
			get{ return m_LineSightLength;   }
			set{ m_LineSightLength = value;  }
		}

		public string GroupType
		{
			get{ return m_GroupType;  }
			set{ m_GroupType = value; }
		}

		public int Rank
		{
			get{ return m_Rank;   }
			set{ m_Rank = value;  }
		}

		public int PositionInFormation
		{
			get{ return m_PositionInFormation;   }
			set{ m_PositionInFormation = value;  }
		}
		
		public CharacterInfo Commander
		{
			get{ return m_Commander;   }
			set{ m_Commander = value;  }
		}

		public void GetCover()
		{        
			if(!m_Character.LifeControl.Lived)
				return;

			if (m_Character != null && MainCover != null && MainCover.Position != null)
			{
				m_Character.AI.SetTarget(MainCover.Position.position);
				ChangeTypeMove(TypeLinearMove.Run);
			}
		}
		
		/// <summary>
		/// LeftOrRight gives +1 when the target is on this member's right and -1 otherwise. The
		/// goal therefore lies 7 units along the target's own right axis on that side; a target at
		/// the origin with right (1,0,0) and dir +1 gives (7,0,0).
		/// </summary>
		void Flanging()
		{            
			float dir = LookHelper.LeftOrRight(m_Transform, FightTarget.position);
			Vector3 pos = FightTarget.position + FightTarget.right * dir * 7f;

			m_Character.AI.SetTarget(pos);
			ChangeTypeMove(TypeLinearMove.Run);
		}

		void ChangeTypeMove(TypeLinearMove type)
		{
			m_Character.AI.TypeMove = type;
		}

		/// <summary>
		/// Moves toward this member's line-formation slot around the commander. The commander
		/// itself, a member without a commander, and one riding along all return early.
		/// </summary>
		public void Follow()
		{
			if(!m_Character.LifeControl.Lived)
				return;

			if(m_Commander == null || m_Commander.TF == m_Transform)
				return;

			if (m_StopFollow)
				return;

			Vector3 pos      = m_Transform.position;
			Vector3 targetPos= m_Formation.Position( m_Commander.TF, m_PositionInFormation );
			
			// Squared distance: above 4 (2 units) the member moves, and above 50 (about 7.07
			// units) it runs. A slot 5 units away gives 25, so it walks.
			float dist = (targetPos.x - pos.x)*(targetPos.x - pos.x) + (targetPos.y - pos.y)*(targetPos.y - pos.y) + (targetPos.z - pos.z)*(targetPos.z - pos.z);

			if (dist > 4f)
			{
				if (dist > 50f)
				{
					m_Character.AI.SetTarget(targetPos);
					ChangeTypeMove(TypeLinearMove.Run);
				}
				else
				{
					m_Character.AI.SetTarget(targetPos);
					ChangeTypeMove(TypeLinearMove.Walk);
				}
			}
			else
			{
				m_Character.AI.SetTarget((Transform)null);
				ChangeTypeMove(TypeLinearMove.Idle);
			}			

			// When the commander is in a vehicle, the member boards as a passenger, subscribes
			// GetOut to the commander's exit and sets m_StopFollow, so Follow returns early until
			// GetOut clears it.
			if (m_Commander.VehicleControl.CharInVehicle)
			{
				VehicleInfo info = m_Commander.VehicleControl.GetCurrentVehicle();
				if (info != null)
				{
					VehicleDetails details = info.Details;
					details.AddPassenger (gameObject, TypeOfPassengers.NoMatter, true);

					m_Commander.VehicleControl.OutVehicle += GetOut;
					m_StopFollow = true;
				}
			}
		}

		public void GetOut(VehicleInfo veh)
		{
			veh.Details.ExitPass (gameObject, MotoVisualRemove.Force, false);
			m_Commander.VehicleControl.OutVehicle -= GetOut;
			m_StopFollow   = false;
		}

		/// <summary>
		/// With priority the type is forced; otherwise it changes only to a type whose enum value
		/// is lower than the current one.
		/// </summary>
		public void SetDesireSpeed(TypeLinearMove type, bool priority)
		{
			if (priority) {
				ChangeTypeMove (type);
			} 
			else if (type < m_Character.AI.TypeMove)
			{
				ChangeTypeMove (type);
			}
		}

		public void SetBehaviour (GroupAI group, GroupBehavior item)
		{
			m_Behavior = item;
		}
		
		public GroupBehavior GetBehavior()
		{
			return m_Behavior;
		}

		#endregion
		#region LifeCyle
		void Awake()
		{
			m_Transform = transform;
			m_Character = GetComponent<CharacterInfo>();
		}

	    /// <summary>
	    /// Runs once before any MemberAI is used: builds the shared network, loads the weights
	    /// OnDestroy saved if PlayerPrefs holds any, then trains.
	    /// </summary>
	    static MemberAI()
		{
			m_AiNet = new Network( new int[]{4,4,1} ); 
			
			string str = PlayerPrefs.GetString("weights");
			
			if (string.IsNullOrEmpty(str) == false)
			m_AiNet.Load(str);

			// Patterns use GetBehaviour's input order (sees target, health at least half, ammo
			// left, target in cover), with 1 for yes and 0.1 for no. a0..a3 are trained toward
			// C_Flang and c0..c3 toward C_Cover.
			float[] a0 = new float[] { 0.1f, 1f, 1f,1f};
			float[] a1 = new float[] { 0.1f, 1f, 1f,0.1f};
			float[] a2 = new float[] { 0.1f, 0.1f,1f,1f};
			float[] a3 = new float[] { 0.1f, 0.1f,1f,0.1f};
			float[] f = new float[] {0.1f};
			
			float[] c0 = new float[] {1f,0.1f, 1f, 0.1f};
			float[] c = new float[] {0.5f};
			float[] c1 = new float[] {0.1f,1f, 0.1f, 0.1f};
			float[] c2 = new float[] {0.1f,1f, 0.1f, 1f};
			float[] c3 = new float[] {1f, 1f, 0.1f,  0.1f};
			
			// Runs up to 10000 passes. Every pattern off by more than 0.01 gets one Learn step at
			// the default rate, and a pass that needs no step ends training.
			for (int i = 0; i < 10000; i++) 
			{
				bool bGood = true;
				
				float[] g = m_AiNet.Answer (a0);
				
				if (Mathf.Abs (g [0] - f [0]) > 0.01f) {
					m_AiNet.Learn (f, g, 0f);
					bGood = false;
				}
				
				g = m_AiNet.Answer (a1);
				
				if (Mathf.Abs (g [0] - f [0]) > 0.01f) {
					m_AiNet.Learn (f, g, 0f);
					bGood = false;
				}
				
				g = m_AiNet.Answer (a2);
				
				if (Mathf.Abs (g [0] - f [0]) > 0.01f) {
					m_AiNet.Learn (f, g, 0f);
					bGood = false;
				}
				
				g = m_AiNet.Answer (a3);
				
				if (Mathf.Abs (g [0] - f [0]) > 0.01f) {
					m_AiNet.Learn (f, g, 0f);
					bGood = false;
				}
				
				g = m_AiNet.Answer (c0);
				
				if (Mathf.Abs (g [0] - c [0]) > 0.01f) {
					m_AiNet.Learn (c, g, 0f);
					bGood = false;
				}
				
				g = m_AiNet.Answer (c1);
				
				if (Mathf.Abs (g [0] - c [0]) > 0.01f) {
					m_AiNet.Learn (c, g, 0f);
					bGood = false;
				}

				g = m_AiNet.Answer (c2);
				
				if (Mathf.Abs (g [0] - c [0]) > 0.01f) {
					m_AiNet.Learn (c, g, 0f);
					bGood = false;
				}

				g = m_AiNet.Answer (c3);
				
				if (Mathf.Abs (g [0] - c [0]) > 0.01f) {
					m_AiNet.Learn (c, g, 0f);
					bGood = false;
				}
				
				if (bGood) {
					Debug.LogError ("good");
					break;
				}
			}
			
			float[] answer = m_AiNet.Answer (a0);
			Print ("Flang ", answer);
			answer = m_AiNet.Answer (a1);
			Print ("Flang3 ", answer);
			answer = m_AiNet.Answer (a2);
			Print ("Flang4 ", answer);
			answer = m_AiNet.Answer (a3);
			Print ("Flang2 ", answer);
			
			answer = m_AiNet.Answer (c0);
			Print ("Cover ", answer);
			answer = m_AiNet.Answer (c1);
			Print ("Cover2 ", answer);
			answer = m_AiNet.Answer (c2);
			Print ("Cover3 ", answer);
			answer = m_AiNet.Answer (c3);
			Print ("Cover4 ", answer);
		}
		#endregion
		#region Cover Finding
		private bool GroupTestEnemy(string group)
		{
			return (GroupType != group);
		}

		/// <summary>
		/// Counts only a collider whose object has a MemberAI of another GroupType, and only if
		/// GetComponentInParent from that object finds the same MemberAI.
		/// </summary>
		bool IsEnemy(Collider col)
		{
			MemberAI ai = col.GetComponent<MemberAI>();

			if (ai != null)
			if (GroupTestEnemy (ai.GroupType)) 
			{
				GameObject gg = null;

				if (m_Behavior != GroupBehavior.Combat) {
					gg = col.gameObject;
				} else {
					gg = col.gameObject;
				}

				if (gg != null) 
				{				
					MemberAI firstAI = gg.GetComponentInParent<MemberAI> ();

					if (firstAI == ai)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// An object whose GroupInterestingLevel rating for this group is above 15 is also taken as
		/// a target.
		/// </summary>
		bool Interest(Collider col)
		{
			PrilaVan.GroupInterestingLevel giL = col.GetComponent<PrilaVan.GroupInterestingLevel>();

			if (giL != null)
				return (giL.GetRating (GroupType) > 15);

			return false;
		}
		#endregion
		#region Cover
		/// <summary>
		/// Setting a cover frees the previous one and marks the new one occupied, so other members
		/// skip it in FindCover; the setter needs a non-null value.
		/// </summary>
		CoverBase MainCover
		{
			get{ return m_MainCover; }
			set{
				if(m_MainCover != null)
					m_MainCover.occupied = false;

				m_MainCover = value;
				m_MainCover.occupied = true;
			}
		}
		
		/// <summary>
		/// Gathers every TestCover within sight and takes the cover angle farthest from
		/// FightTarget, because GetClosest with High keeps the largest distance. Among that angle's
		/// slots that are free or already ours, it picks the one nearest this member and claims it
		/// through MainCover.
		/// </summary>
		void FindCover()
		{
			// ищу все укрытия вокруг
			
			int size = Physics.OverlapSphereNonAlloc(m_Transform.position, m_LineSightLength, hitColliders);
			
			if (size >= hitColliders.Length) {
				hitColliders = Physics.OverlapSphere (m_Transform.position, m_LineSightLength);
				size = hitColliders.Length;
			}
			
			m_Covers.Clear();
			
			for (int i = 0; i < size; i++)
			{
				TestCover cover = hitColliders[i].GetComponent<TestCover>();
				
				if (cover != null)
				{
					m_Covers.Add( cover );
				}
			}
			
			lt.Clear();
			list.Clear();
			
			for (int i = 0; i < m_Covers.Count; i++)
			{
				List<Transform> covers;
				List<CoverAngle> ca = m_Covers[i].GetAngles( out covers);
				
				for (int j = 0; j < covers.Count; j++)
				{
					list.Add( ca[j] );
				}
				
				for (int j = 0; j < covers.Count; j++)
				{
					lt.Add( covers[j] );
				}
				
			}
			
			int closestEnemyIndex = TestCover.GetClosest( FightTarget, lt, TestCover.High);
			
			lt.Clear();
			covers.Clear();
			
			if ( closestEnemyIndex >= 0 && closestEnemyIndex < list.Count ) 
			{
				for (int i = 0; i < list[ closestEnemyIndex ].Covers.Length; i++)
				{
					// Our own cover stays eligible even though it is marked occupied, so a
					// repeated search can keep it.
					if ( !list[ closestEnemyIndex ].Covers[i].occupied || list[ closestEnemyIndex ].Covers[i] == m_MainCover ) 
					{
						lt.Add( list[ closestEnemyIndex ].Covers[i].Position );
						covers.Add( list[ closestEnemyIndex ].Covers[i] );
					}
				}
				
				int closestCoverIndex = TestCover.GetClosest( m_Transform, lt, TestCover.Less);
				if (closestCoverIndex != -1) {
					MainCover = covers [closestCoverIndex];
				}
			}
		}
		#endregion
		#region Enemy
		/// <summary>
		/// Scans a sphere of sight radius, doubled in combat (50 becomes 100), and takes the first
		/// live collider in the array that is an enemy or of interest. The array is not sorted, so
		/// this need not be the nearest.
		/// </summary>
		void FindEnemy()
		{
			float sight = m_LineSightLength;

			if(m_Behavior == GroupBehavior.Combat)
				sight += m_LineSightLength;
			
			int size = Physics.OverlapSphereNonAlloc(m_Transform.position, sight, hitColliders);

			if (size >= hitColliders.Length) {
				hitColliders = Physics.OverlapSphere (m_Transform.position, sight);
				size = hitColliders.Length;
			}

			for (int i = 0; i < size; i++) 
			{
				ILife l = hitColliders [i].GetComponent<ILife> ();
				
				if (l != null && l.Lived) {
					if (IsEnemy (hitColliders [i])) {
						
						FightTarget = hitColliders [i].transform;
						m_Collider  = hitColliders [i];

						if(OnEnemyFound != null)
							OnEnemyFound(FightTarget);

						break;
					} else if (Interest (hitColliders [i])) {

						FightTarget = hitColliders [i].transform;
						m_Collider = hitColliders [i];

						if(OnEnemyFound != null)
							OnEnemyFound(FightTarget);

						break;
					}
				}
			}
		}

		/// <summary>
		/// On the target's death: detaches from its event, clears the combat target, and clears the
		/// cover's occupied flag while m_MainCover stays assigned.
		/// </summary>
		void Lc_AfterDeath (object sender, DeathArgs e)
		{
			ILifeControl lc = sender as ILifeControl;
			ChangeTarget( lc );
			m_Character.CombatControl.Target = null;

			if(MainCover != null)
				MainCover.occupied = false;
		}

		void ChangeTarget(ILifeControl target = null)
		{
			if (target != null)
			{
				target.AfterDeath -= Lc_AfterDeath;
			}
			else if ( m_Character.CombatControl.Target != null)
			{
				ILifeControl ft = m_Character.CombatControl.Target.GetComponent<ILifeControl>();
				if (ft != null) {
					ft.AfterDeath -= Lc_AfterDeath;
				}
			}
		}

		/// <summary>
		/// Wraps the character's combat target. Setting it ignores this member itself, detaches
		/// from the old target, and accepts only a live object with an ILifeControl; an object
		/// without one clears the target.
		/// </summary>
		public Transform FightTarget
		{
			get{ 
				return m_Character.CombatControl.Target;   
			}
			set{
				if (value == m_Transform)
					return;

				ChangeTarget();

				if (value == null) {
					m_Character.CombatControl.Target = null;
					return;
				}

				ILifeControl ft = value.GetComponent<ILifeControl>();
				
				if (ft != null) {					
					if(ft.Lived)
					{	
						ft.AfterDeath += Lc_AfterDeath;
						m_Character.CombatControl.Target = value;
						m_LifeTransform = ft;
					}
				} else {
					m_Character.CombatControl.Target = null;
					m_LifeTransform = null;
				}
			}
		}

		public void SetFightTarget(Transform target)
		{
			FightTarget = target;

			if(SetGlobalFightTarget !=null)
				SetGlobalFightTarget(target);
		}
		#endregion

		#region Behaviour

		/// <summary>
		/// Maps the network output: within 0.02 of 0.1 flanks, within 0.02 of 0.5 takes cover, and
		/// anything else or no target follows. An output of 0.49 gives cover; 0.3 follows.
		/// </summary>
		int GetBehaviour()
		{
			if (FightTarget != null)
			{
				float health = m_Character.LifeControl.HealthPoints.Normalize();

				float ammo = m_Character.Inventory.Weapons.CurrentWeapon.RatioCurToMaxCage;
				float convering = 0.1f;
				MemberAI ai = FightTarget.GetComponent<MemberAI>();

				if (ai != null)
				    convering = (ai.m_InCover)? 1f : 0.1f;

				float[] inputs = new float[]{
				(IsSeeTarget())? 1f : 0.1f, 
				(health < 0.5)? 0.1f : 1f, 
				(ammo > 0)? 1f : 0.1f, 
				convering
				};

				float[] g = m_AiNet.Answer (inputs);
				
				if (Mathf.Abs (g [0] - C_Flang) < 0.02f) {
					return C_FlangRes;
				} else if (Mathf.Abs (g [0] - C_Cover) < 0.02f) {
					return C_CoverRes;
				}
			}

			return C_FollowRes;
		}

		/// <summary>
		/// Flanking sets m_Timer's maximum to 2.5 and the other choices set it to 1. Without a
		/// target only Follow runs, and the maximum is left unchanged.
		/// </summary>
		void DoBehaviour(int what)
		{
			//run behaviour
			if (FightTarget != null) {
				if (what == C_FlangRes) {
					Flanging ();
					m_Timer.SetMax (2.5f);
				} else if (what == C_CoverRes) {
					FindCover ();
					m_Timer.SetMax (1f);
				} else {
					Follow ();
					m_Timer.SetMax (1f);
				}
			} else {
				Follow ();
			}
		}
		#endregion
		#region Updates
		void Update()
		{
			if(!m_Character.LifeControl.Lived)
				return;

			if (MonoSingleton<PlayerController>.I.PlayerTarget == m_Character)
			    return;

			if (m_Timer != null)
			if ( m_Timer.Tick() )
			{
				// Movement toward cover or the formation slot is issued first, so the decision
				// below can override it.
				if (m_MainCover == null) 
				{
					Follow();
				} else
				{
					GetCover();
				}

				if(m_Clever) {
					DoBehaviour(GetBehaviour());
				}
				else {
					// Next(4) yields 0 to 3: 0 flanks, 1 takes cover, and 2 and 3 follow.
					int behav = MasterScript.rand.Next (4);
					DoBehaviour (behav);
				}

				m_Timer.SetTimerToMax();
			}

			if (m_FindTargetTimer.ImprovedTick() && FightTarget == null) 
			{
				FindEnemy();
			}

			// A dead target is dropped. A live one is attacked while visible; when it is hidden,
			// FindEnemy runs again and may switch targets.
			if (FightTarget != null) 
			{
				if(!m_LifeTransform.Lived)
				{
					FightTarget = null;
				} else
				if (m_Character.IK.AimIK.AimTransform != null) 
				{
					if( IsSeeTarget() )
					{
						m_Character.CombatControl.InputData.Attack = 1;
					}
					else
					{
						FindEnemy ();
					}
				} 
			}
		}

		void DropTraget()
		{
			FightTarget = null;
			Debug.LogError ("DropTarget");
			Follow ();
		}
		#endregion
		#region IsVisible

		/// <summary>
		/// Casts from the aim transform toward the combat aim point within sight length and a 180
		/// degree cone. Returns true only when the first object hit is the fight target, not
		/// something in between.
		/// </summary>
		bool IsSeeTarget()
		{
			GameObject gg = LookHelper.IsVisibleObject( m_Character.IK.AimIK.AimTransform, m_Character.CombatControl.AimTarget.position , 180f, m_LineSightLength, (LayerMask)m_LayerMask );

			if (gg != null)
				return gg.gameObject == FightTarget.gameObject;

			return false;
		}
		#endregion

		private static void Print(string begin, float[] array)
		{
		}

		/// <summary>
		/// Stores the shared weights as a space-separated string under the key the static
		/// constructor reads.
		/// </summary>
		private void OnDestroy()
		{
			if (!saved)
			{
				Debug.LogError("saved");
				saved = true;
				PlayerPrefs.SetString("weights",m_AiNet.Save());
			}
		}

    
    }
}
