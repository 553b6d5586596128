/*
 * Gathers a character's components in Init, wires them together through bind objects in Awake, and
 * presents the character to other systems through its owner, receiver, targeting and force
 * interfaces. Init caches the Unity components and the life, drop and vehicle controls, gives
 * every child CharacterLimb this object, looks up the modules and lets each IContainerInit child
 * initialise against it. CharacterBindsElements then depends on those cached references: it equips
 * the default Fists, links inventory weapon changes to combat, forwards combat targets to the AI,
 * and hooks vehicle entry and exit. Hits are matched against limb colliders to absorb range
 * impulses and to ignore the character's own parts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterInfo : MonoBehaviour, IOwner, IReceiver, IRangeHitReceiver, ITargetable, IForceControl
{
	[NonSerialized]
	public Transform TF;
	[NonSerialized]
	public Transform Parent;
	[NonSerialized]
	public GameObject GO;
	[NonSerialized]
	public Rigidbody RB;
	[NonSerialized]
	public Animator Anim;
	[NonSerialized]
	public CapsuleCollider CLD;
	bool isInit = false;

	[NonSerialized]
	public LifeControl LifeControl;
	[NonSerialized]
	public ThirdPersonCharacter MoveControl;
	[NonSerialized]
	public ImprovedAICharacterControl AI;
	[NonSerialized]
	public CharacterVehicleControl VehicleControl;
	[NonSerialized]
	public Character Character;

	[NonSerialized]
	public IKController IK;
	[NonSerialized]
	public CharacterAnimatorWrapper AW;
	[NonSerialized]
	public CharacterCombat CombatControl;
	[NonSerialized]
	public CharacterInventory Inventory;
	[NonSerialized]
	public NPC_HumanAI_Controller NPC_AI;
	[NonSerialized]
	public CharacterEffectReceiver CharacterEffectReceiver;
	[NonSerialized]
	public DropOnEvents DropOnDeath;

	[SerializeField]
	bool ImmuneExplosionForce;

	[SerializeField]
	bool m_ForceImpact = true;

	public bool TakeEffects = true;

	[SerializeField]
	TargetableOptions m_CanTargetable;

	/// <summary>
	/// True only when this instance is the one held in Player.Info.
	/// </summary>
	public bool IsPlayer { get { return this == Player.Info; } }

	public event Func<bool> BlockForceExtern;
	/// <summary>
	/// Any subscriber can veto forces; with several subscribers, invoking a multicast Func returns
	/// only the last handler's result.
	/// </summary>
	bool CanAddForceExtern { get { return BlockForceExtern == null || !BlockForceExtern(); } }
	public bool CanAddForce { get { return m_ForceImpact && CanAddForceExtern; } }

	/// <summary>
	/// Only the invulnerable and explosion-immune checks stop the force; CanAddForce is not
	/// consulted here.
	/// </summary>
	public void AddForce(ForceInfo info)
	{
		if (LifeControl.Invulnerable)
			return;
		if (ImmuneExplosionForce && info.TypeForce == TypeAddForce.Explosion)
			return;
		float dist = info.PercentDistanceByRadius(TF.position);
		// Picks the ragdoll type from the distance percentage: 10 gives 3, 50 gives 2, and 80 or
		// more gives 1.
		int type = dist < 20f ? 3 : (dist < 80f ? 2 : 1);
		// Direction runs from the force origin to the character's aim point.
		Vector3 dir = CombatControl.SelfAimPoint.position - info.Position;
		MoveControl.SetRagdoll(type, dir, Space.World);
	}

	public TargetableOptions TargetOptions
	{
		get { return m_CanTargetable; }
		set { m_CanTargetable = value; }
	}

	public TypeOwner GetTypeOwner { get { return TypeOwner.Character; } }

	/// <summary>
	/// Matches the root object or any limb object, so it needs limbs from Init; null gives false.
	/// </summary>
	public bool CheckIgnoreObject(Transform obj)
	{
		if (obj == null)
			return false;
		GameObject findObj = obj.gameObject;
		if (findObj == GO)
			return true;
		for(int i = 0; i < limbs.Length; i++)
		{
			if (limbs[i].GO == findObj)
				return true;
		}
		return false;
	}

	public GameObject GameObj { get { return GO; } }

	public IOwner Owner { get { return this; } }
	public bool CanTakeEffects { get { return TakeEffects; } }

	public IDamageReceiver DamageReceiver { get { return LifeControl; } }
	/// <summary>
	/// Physics, collision and melee receivers are absent; range hits are handled by this object and
	/// damage goes to LifeControl.
	/// </summary>
	public IPhysicsForceReceiver PhysicsForceReceiver { get { return null; } }
	public ICollisionReceiver CollisionReceiver { get { return null; } }
	public IEffectReceiver EffectReceiver { get { return CharacterEffectReceiver; } }
	public IMeleeHitReceiver MeleeHitReceiver { get { return null; } }
	public IRangeHitReceiver RangeHitReceiver { get { return this; } }

	private CharacterLimb[] limbs;

	/// <summary>
	/// Includes inactive children, and each limb gets this object as its main receiver.
	/// </summary>
	void GetLimbs()
	{
		limbs = base.GetComponentsInChildren<CharacterLimb>(true);
		for (int i = 0; i < limbs.Length; i++)
			limbs[i].Init(this);
	}

	[SerializeField]
	ProjectileHitEffect m_HitEffect = ProjectileHitEffect.Blood;

	/// <summary>
	/// renderer.materials hands back an array, so the edited slot only takes effect after assigning
	/// it back; an id past the end leaves every slot unchanged.
	/// </summary>
	void ChangeMaterial(int id, Material myMat)
	{
		MeshRenderer renderer = GetComponent<MeshRenderer>();
		Material[] matsDef = renderer.materials;
		if (id < matsDef.Length)
			matsDef[id] = myMat;
		renderer.materials = matsDef;
	}

	/// <summary>
	/// Every limb receives the same table reference, so a later write through one limb lands in the
	/// table all limbs read.
	/// </summary>
	public CharacterLimbPercentDamage PercentDamages
	{
		set
		{
			for (int i = 0; i < limbs.Length; i++)
				limbs[i].SetPercentsDamage(value);
		}
	}

	/// <summary>
	/// Every limb with the given type is updated, not just the first one found.
	/// </summary>
	public void SetPercentDamageForLimb(TypeCharacterLimb limb, float percent)
	{
		for (int i = 0; i < limbs.Length; i++)
		{
			if (limbs[i].Limb == limb)
				limbs[i].PercentDamage = percent;
		}
	}

	public void MultiPercentDamageForAllLimb(float multiPercent)
	{
		// Zero or negative multipliers are ignored, leaving the table as it was.
		if (multiPercent <= 0f)
			return;
		for (int i = 0; i < limbs.Length; i++)
			limbs[i].PercentDamage *= multiPercent;
	}

	/// <summary>
	/// Only limb colliders count; a hit on any other collider returns false with impulse untouched,
	/// while a limb hit zeroes the impulse and spawns the configured hit effect.
	/// </summary>
	public bool SetRangeHitAbsorbLogicImpulse(RaycastHit hit, Vector3 dir, ref float impulse)
	{
		GameObject findObject = hit.collider.gameObject;
		for(int i = limbs.Length - 1; i >= 0; i--)
		{
			if (limbs[i].GO == findObject)
			{
				impulse = 0f;
				MonoSingleton<BulletHitPoolController>.I.CreateProjectileHitEffect((int)m_HitEffect, ref hit, ref dir);
				return true;
			}
		}
		return false;
	}

	public IAnchor Anchor { get { return Inventory; } }

	private void Awake()
	{
		// Init may already have been called from outside; the guard stops a second pass, but binds
		// are still created on each Awake.
		if (!isInit)
			Init();
		CharacterBindsElements();
	}

	private void Start()
	{

	}
	#region  Infos
	/// <summary>
	/// Searches include inactive children; IContainerInit children run last so they see the fields
	/// cached above.
	/// </summary>
	void CharacterInitModule()
	{
		IK = GO.GetComponentInChildren<IKController>(true);
		AW = GO.GetComponentInChildren<CharacterAnimatorWrapper>(true);
		MoveControl = GO.GetComponentInChildren<ThirdPersonCharacter>(true);
		AI = GO.GetComponentInChildren<ImprovedAICharacterControl>(true);
		Character = GO.GetComponentInChildren<Character>(true);
		CombatControl = GO.GetComponentInChildren<CharacterCombat>(true);
		Inventory = GO.GetComponentInChildren<CharacterInventory>(true);
		CharacterEffectReceiver = GO.GetComponentInChildren<CharacterEffectReceiver>(true);
		NPC_AI = GO.GetComponentInChildren<NPC_HumanAI_Controller>(true);
		IContainerInit<CharacterInfo>[] containers = GO.GetComponentsInChildren<IContainerInit<CharacterInfo>>(true);
		for (int i = 0; i < containers.Length; i++)
			containers[i].InitContainer(this);
    }
	/// <summary>
	/// Keeps each bind object created during Awake.
	/// </summary>
	List<IBind> binds = new List<IBind>(10);
	void CharacterBindsElements()
	{
		BindBase bindElement;
		// The BindCharacterVSWeapon constructor adds Fists to the inventory, which must happen
		// before InitCombat looks Fists up.
		if(BindInvVSCombat)
		{
            WeaponsKinds defWeapon = WeaponsKinds.Fists;
            bindElement = new BindCharacterVSWeapon(this, defWeapon);
			//Init Combat
			InitCombat.Init(this, defWeapon);
            bindElement.Bind(bindElement.BIND);
			binds.Add(bindElement);
		}
		if (BindAIvsCombat)
		{
			bindElement = new BindAIControlVsCombat(this);
			bindElement.Bind(bindElement.BIND);
			binds.Add(bindElement);
		}
		if (m_BindAIvsVehicleControl)
		{
			bindElement = new BindCharacterVSVehicleControl(this);
			bindElement.Bind(bindElement.BIND);
			binds.Add(bindElement);
		}
	}
	[SerializeField]
	bool BindInvVSCombat = true;
	[SerializeField]
	bool BindAIvsCombat = true;
	[SerializeField]
	bool m_BindAIvsVehicleControl = true;

	/// <summary>
	/// Creates a new instance of the weapon's game prefab; null when there is no prefab or the
	/// instance has no IRangeWeapon.
	/// </summary>
	IRangeWeapon GetWeapon(WeaponsKinds kind)
	{
		GameObject obj = StaticDataObjects.Weapons.GetPrefab((int)kind, (int)TypePrefab.Game);
		if (obj != null)
			obj = Instantiate(obj);
		return obj == null ? null : obj.GetComponentInChildren<IRangeWeapon>(true);
	}

	/// <summary>
	/// Unity components come first because the later searches run on GO, and limbs must exist
	/// before containers initialise.
	/// </summary>
	public void Init()
	{
		GetUnityComponents();
		LifeControl = GetComponentInChildren<LifeControl>(true);
		DropOnDeath = GetComponentInChildren<DropOnEvents>(true);
		VehicleControl = GetComponentInChildren<CharacterVehicleControl>(true);
		GetLimbs();
		CharacterInitModule();
		isInit = true;
	}

	void GetUnityComponents()
	{
		GO = gameObject;
		TF = GO.transform;
		RB = GO.GetComponent<Rigidbody>();
		Anim = GO.GetComponent<Animator>();
		CLD = GO.GetComponent<CapsuleCollider>();
	}

	class InitCombat
	{
		/// <summary>
		/// Does nothing without an inventory or a Fists entry in it; otherwise the new weapon
		/// instance becomes the combat default with a fight combat state.
		/// </summary>
		static public void Init(CharacterInfo character, WeaponsKinds defWeapon)
		{
			if (character.Inventory == null)
				return;
			GlobalWeapon def = character.Inventory.Weapons.GetWeapon(defWeapon);
			if (def == null)
				return;
			IRangeWeapon weapon = character.GetWeapon(defWeapon);
			weapon.Initialize(character, def);
			character.CombatControl.SetDefault(weapon, new CharacterFightCombat(character.CombatControl));
		}
	}

	class BindCharacterVSWeapon : BindBase
	{
		CharacterInfo character;
		[SerializeField]
		bool InstanceSwitchWeapon;
		public BindCharacterVSWeapon(CharacterInfo chara, WeaponsKinds defWeapon)
		{
			character = chara;
			if (character.Inventory != null)
				character.Inventory.Weapons.AddWeapon(defWeapon);
		}
		#region Class
		/// <summary>
		/// A missing inventory or combat control aborts both subscribing and unsubscribing.
		/// </summary>
		protected override void InnerBind(int state)
		{
			if (ErrorCheckIsNull(character.Inventory))
				return;
			if (ErrorCheckIsNull(character.CombatControl))
				return;
			if (IsUnBind)
			{
				character.CombatControl.ChangeWeapon -= OnChangeWeapon;
				character.Inventory.Weapons.ChangeCurrentWeapon -= OnChangeCurrentWeaponFromInventory;
			}
			else
			if (IsBind)
			{
				character.CombatControl.ChangeWeapon += OnChangeWeapon;
				character.Inventory.Weapons.ChangeCurrentWeapon += OnChangeCurrentWeaponFromInventory;
			}
		}

		/// <summary>
		/// Unless InstanceSwitchWeapon is set, an inventory weapon change is passed on to combat
		/// through CallChangeWeapon.
		/// </summary>
		void OnChangeCurrentWeaponFromInventory()
		{
			if (InstanceSwitchWeapon)
				return;
			character.CombatControl.CallChangeWeapon();
		}

		/// <summary>
		/// A null target clears the aim IK target.
		/// </summary>
		void InitIK(Transform target)
		{
			if (character.IK != null)
				character.IK.AimIK.AimTransform = target;
		}

		void InitAnim(WeaponsKinds kind)
		{
			character.AW.AddOverrideAnim(CharacterWeaponData.Static_GetWeaponAnimations(kind).Anims);
			character.AW.OverrideAnim();
		}

		/// <summary>
		/// Only the player gets wrapped fire points, sniper and grenade with their own types; other
		/// characters keep the prefab's fire point.
		/// </summary>
		void SetWeaponPoints(IRangeWeapon weapon, WeaponsSubTypes subtype)
		{
			ITransform td = weapon.View.FirePoint;
			if (character.IsPlayer)
			{
				if (subtype == WeaponsSubTypes.SNIPER)
				{
					weapon.View.FirePoint = new UserSniperWeaponFirePoint(td);
				}
				else
				if (subtype == WeaponsSubTypes.GRENADE)
				{
					weapon.View.FirePoint = new UserGrenadeFirePoint(td);
				}
				else
				{
					weapon.View.FirePoint = new UserWeaponFirePoint(td);
				}
			}
		}
		/// <summary>
		/// Pistol, ShotShower and Fists kinds use the relax type; every other kind clears it.
		/// </summary>
		void SetLayer(WeaponsKinds kind)
		{
			switch (kind)
			{
				case WeaponsKinds.G_17:
				case WeaponsKinds.G_17_Laser:
				case WeaponsKinds.G_17_Muff:
				case WeaponsKinds.G_17_Laser_Muff:
				case WeaponsKinds.ShotShower:
				case WeaponsKinds.ShotShower_Muff:
				case WeaponsKinds.Fists:
					character.CombatControl.SetRelaxType(true);
					break;
				default:
					character.CombatControl.SetRelaxType(false);
					break;
			}
		}

		void OnChangeWeapon()
		{
			GlobalWeapon info = character.Inventory.Weapons.CurrentWeapon;
			if (info == null)
				return;
			int type = info.TYPE;
			WeaponsKinds kind = (WeaponsKinds)type;
			// A new instance is built when the type differs from the current one, and always for
			// Fists; otherwise only the slot is equipped.
			if (character.CombatControl.CurrentTypeWeapon != type || kind == WeaponsKinds.Fists)
			{
				GameObject obj = StaticDataObjects.Weapons.GetPrefab(type, (int)TypePrefab.Game);
				// With no prefab, nothing changes.
				if (obj != null)
				{
					obj = Instantiate(obj);
					character.Inventory.Weapons.Equip(info.Info.SlotType, obj);
					IRangeWeapon weapon = obj.GetComponent<IRangeWeapon>();
					// Players get instant attacks, other characters do not.
					info.IsInstantAttack = character.IsPlayer;
					weapon.Initialize(character, info);
					// The combat state comes from static data per type and is cast to the fight or
					// range combat class by kind.
					IState combatControl = StaticDataObjects.Weapons.GetInfo<FullWeaponInfo>(type).GetCombatControl;
					if (kind == WeaponsKinds.Fists)
					{
						(combatControl as CharacterFightCombat).SetCombatControl(character.CombatControl);
					}
					else
					{
						WeaponsSubTypes subtype = (WeaponsSubTypes)info.SUBTYPE;
						SetWeaponPoints(weapon, subtype);
						// Grenades clear the aim target, other ranged weapons aim from the
						// weapon's aim point.
						if (subtype == WeaponsSubTypes.GRENADE)
						{
							InitIK(null);
						}
						else
						{
							InitIK(weapon.View.AimPoint.GetPoint());
						}
						(combatControl as CharacterRangeCombat).Set(character.CombatControl, weapon);
						InitAnim(kind);
					}
					// The combat state is switched before Weapon is assigned and before the relax
					// type is set.
					character.CombatControl.ChangeCombat(combatControl);
					character.CombatControl.Weapon = weapon;

					SetLayer(kind);
				}
			}
			else
				character.Inventory.Slots.EquipSlot(info.Info.SlotType);
		}
		#endregion
	}

	/// <summary>
	/// Forwards each combat target change to the AI as its rotation target.
	/// </summary>
	class BindAIControlVsCombat : BindBase
	{
		CharacterInfo character;
		public BindAIControlVsCombat(CharacterInfo chara)
		{
			character = chara;
		}


		protected override void InnerBind(int state)
		{
			if (ErrorCheckIsNull(character.CombatControl))
				return;
			if (ErrorCheckIsNull(character.AI))
				return;
			if (IsUnBind)
			{
				character.CombatControl.ChangeTarget -= OnChangeTarget;
			}
			else
			if (IsBind)
			{
				character.CombatControl.ChangeTarget += OnChangeTarget;
			}
		}

		void OnChangeTarget(Transform targ)
		{
			character.AI.RotateTarget = targ;
		}
	}

	class BindCharacterVSVehicleControl : BindBase
	{
		CharacterInfo character;
		public BindCharacterVSVehicleControl(CharacterInfo chara)
		{
			character = chara;
			// The three seat checks are registered here, without any Bind call, and only when a
			// vehicle control exists.
			if (character.VehicleControl == null)
				return;
			character.VehicleControl.BlockSeat += CheckIsFallState;
			character.VehicleControl.BlockSeat += CheckIsNotRelaxState;
			character.VehicleControl.BlockSeat += CheckIsDead;
		}
		/// <summary>
		/// Checks falling, a combat state other than Relax, and death.
		/// </summary>
		bool CheckIsFallState() { return character.MoveControl.IsFallState; }
		bool CheckIsNotRelaxState() { return character.CombatControl.CurrentState != CharacterWeaponCombat.Relax; }
		bool CheckIsDead() { return !character.LifeControl.Lived; }

		/// <summary>
		/// Turns off the navmesh agent check and starts the engine only when this character is the
		/// driver of a car.
		/// </summary>
		void OnInVehicle(VehicleInfo veh)
		{
			character.AI.ActiveCheckAgentOnNavmesh = false;
			if (veh.Details.GetDriver() == character.GO)
			{
				CarInfo car = veh as CarInfo;
				if (car != null)
					car.Controller.EngineRunning = true;
			}
		}

		/// <summary>
		/// Re-enables the navmesh check and stops the engine of any car, driver or not.
		/// </summary>
		void OnOutVehicle(VehicleInfo veh)
		{
			character.AI.ActiveCheckAgentOnNavmesh = true;
			CarInfo car = veh as CarInfo;
			if (car != null)
				car.Controller.EngineRunning = false;
		}

		protected override void InnerBind(int state)
		{
			if (ErrorCheckIsNull(character))
				return;
			if (ErrorCheckIsNull(character.VehicleControl))
				return;
			if (ErrorCheckIsNull(character.AI))
				return;
			if (IsUnBind)
			{
				character.VehicleControl.InVehicle -= OnInVehicle;
				character.VehicleControl.OutVehicle -= OnOutVehicle;
			}
			else
			if (IsBind)
			{
				character.VehicleControl.InVehicle += OnInVehicle;
				character.VehicleControl.OutVehicle += OnOutVehicle;
			}
		}
	}
	#endregion
}
