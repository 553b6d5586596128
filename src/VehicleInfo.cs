/*
 * Main component of a vehicle. In Awake it builds the physics component bundle, sets the
 * identifier type from VehicleType, caches sibling components and gives its ID object to
 * VehicleDetails, so both share one identifier. It also acts as owner and hit receiver: it zeroes
 * the impulse of shots that hit its own colliders and reports the current driver as its owning
 * object. When a GtaStyleCarController is present, the steering values captured in Awake are
 * written back whenever any character leaves and when the player enters.
 */
using System;
using PrilaVan;
using UnityEngine;

public abstract class VehicleInfo : MonoBehaviour, IOwner, ITargetable, IReceiver, IRangeHitReceiver
{
    /// <summary>
    /// Snapshot of the controller's steering values taken in Awake; PassInCar and PassOutCar copy
    /// it back.
    /// </summary>
    private struct OldParametrs {
        public float SteerAngle;
        public float HightSpeedAngle;
        public float HighSpeedAngleAt;
        public float MinSpeedMaxSteer;
        public bool CanControl;
    }
    
    /// <summary>
    /// Awake passes this same object to VehicleDetails.ID and sets its Type from VehicleType.
    /// </summary>
    public readonly IdentifierClass ID = new IdentifierClass();
    public CategoryVehicle VehicleType;
    public DefaultPhysicsComponents MainComponents;
    [NonSerialized] public VehicleDetails Details;
    [NonSerialized] public ILifeControl LifeControl;
    [NonSerialized] public ColliderControl CollidersControl;
    [SerializeField] private TargetableOptions m_CanTargetable = TargetableOptions.TargetableWithHPBar;
    public ILinkToController<CarInputOutputData> LinkToController;
    /// <summary>
    /// Awake adds PassInCar and PassOutCar to these two delegates.
    /// </summary>
    public Action<CharacterVehicleControl> VechicleAddPass;
    public Action<CharacterVehicleControl> VechicleRemovePass;
    private VehicleEffectReceiver effectReceiver;
    private OldParametrs	OldParametr;
    private GtaStyleCarController GtaController;

    public Transform TF => MainComponents.TF;
    public GameObject GO => MainComponents.GO;
    public Rigidbody RB => MainComponents.RB;

    public bool CheckID(int category, int kind)=> ID.Type == category && ID.ID == kind;

    #region NEW VISUAL IMPLEMENTATION
    public bool CanTakeEffects => true;
    public IMeleeHitReceiver MeleeHitReceiver => null;
    public IRangeHitReceiver RangeHitReceiver => this;
    public ICollisionReceiver CollisionReceiver => null;
    public IEffectReceiver EffectReceiver => effectReceiver;
    protected virtual bool CheckIgnoreObject(GameObject go) => false;

    /// <summary>
    /// Returns false and leaves the impulse unchanged for ignored objects and for colliders not
    /// listed in CollidersControl. Otherwise it sets the impulse to 0 and spawns hit effect 2 at
    /// the hit point.
    /// </summary>
    public bool SetRangeHitAbsorbLogicImpulse(RaycastHit hit, Vector3 dir, ref float impulse)
    {
        var cld = hit.collider;
        GameObject go = cld.gameObject;
        if (CheckIgnoreObject(go))
            return false;

        if (!CollidersControl.Contains(cld))
            return false;

        impulse = 0;
        MonoSingleton<BulletHitPoolController>.I.CreateProjectileHitEffect(2, ref hit, ref dir);
        return true;
    }

    public TypeOwner GetTypeOwner => TypeOwner.Character;
    /// <summary>
    /// Ownership resolves to the current driver, so GameObj is null while seat 0 is empty.
    /// </summary>
    public GameObject GameObj => Details.GetDriver();
    public IAnchor Anchor => GetComponent<MoveTowerTank>();
    public Transform GetAnchor(int slot)
    {
        MoveTowerTank move = GetComponent<MoveTowerTank>();
        return move == null ? null : move.FirePivot;
    }

    public bool CheckIgnoreObject(Transform obj)
    {
        // A destroyed vehicle, or this vehicle's own transform, counts as ignored.
        return this.IsDestroy() || transform == obj;
    }
    #endregion

    protected virtual void Init() { }

    /// <summary>
    /// Details must exist on the same object, since its ID is assigned without a check. Init runs
    /// last, so subclasses see MainComponents, ID.Type and the cached components already set.
    /// </summary>
    protected void Awake()
    {
        MainComponents = new DefaultPhysicsComponents(gameObject);
        ID.Type = (int)VehicleType;
        Details = GetComponent<VehicleDetails>();
        CollidersControl = GetComponent<ColliderControl>();
        Details.ID = ID;
        effectReceiver = GetComponent<VehicleEffectReceiver>();
        LifeControl = GetComponent<ILifeControl>();
        GtaController = GetComponent<GtaStyleCarController>();

        if (GtaController != null)
        {
            OldParametr = new OldParametrs
            {
                SteerAngle = GtaController.steerAngle,
                HightSpeedAngle = GtaController.highspeedsteerAngle,
                HighSpeedAngleAt = GtaController.highspeedsteerAngleAtspeed,
                MinSpeedMaxSteer = GtaController.minspeedMaxSteerAngle,
                CanControl = GtaController.DontTouchCurSteerAngle
            };
        }

        VechicleAddPass += PassInCar;
        VechicleRemovePass += PassOutCar;

        Init();
    }

    /// <summary>
    /// Writes the Awake snapshot back into the five controller fields, undoing any later changes to
    /// them.
    /// </summary>
    void PassInCar(CharacterVehicleControl man) {
        if ( GtaController != null &&  // Если не нулл
		     man.transform == MonoSingleton<PlayerController>.I.PlayerTarget.TF) // И водилой евляется Игрок
        {
            // Собственно Востановление значений
            GtaController.steerAngle = OldParametr.SteerAngle;
            GtaController.highspeedsteerAngle = OldParametr.HightSpeedAngle;
            GtaController.highspeedsteerAngleAtspeed = OldParametr.HighSpeedAngleAt;
            GtaController.minspeedMaxSteerAngle = OldParametr.MinSpeedMaxSteer;
            GtaController.DontTouchCurSteerAngle = OldParametr.CanControl;
        }
    }
    
    /// <summary>
    /// Unlike PassInCar, restores the values on every exit, whoever leaves.
    /// </summary>
    void PassOutCar(CharacterVehicleControl man)
    {
        if (GtaController != null) // Если не нулл
        {
            // Собственно Востановление значений
            GtaController.steerAngle = OldParametr.SteerAngle;
            GtaController.highspeedsteerAngle = OldParametr.HightSpeedAngle;
            GtaController.highspeedsteerAngleAtspeed = OldParametr.HighSpeedAngleAt;
            GtaController.minspeedMaxSteerAngle = OldParametr.MinSpeedMaxSteer;
            GtaController.DontTouchCurSteerAngle = OldParametr.CanControl;
        }
    }

    public TargetableOptions TargetOptions 
    { 
        get => m_CanTargetable; 
        set => m_CanTargetable = value; 
    }
}
