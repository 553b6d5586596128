/*
 * Adds vehicle damage states on top of LifeControl. Each hit re-reads health and moves the vehicle
 * into GraySmoke or Burn by percentage thresholds. Burn starts a coroutine that keeps damaging the
 * vehicle. Death switches to Destroyed, which spawns an explosion, leaves a wreck and deactivates
 * the object. Collisions turn impulse per unit mass into damage, reduced with distance from the
 * engine point. Init must run InitMisc before InitStates, because the burn coroutine relies on the
 * wait object and vehicle reference set there.
 */
using System;
using System.Collections;
using UnityEngine;
using VEHICLES.VisualEffects;

public class VehicleLifeControl : LifeControl
{
    #region Enums

    public enum VehicleTypeDamage
    {
        None,
        GraySmoke,
        BlackSmoke,
        Burn,
        Destroyed
    }

    #endregion

    #region Events

    public event Action Burning;

    #endregion

    #region Fields
    /// <summary>
    /// Thresholds are percentages of maximum health.
    /// </summary>
    [SerializeField]
    private float m_PercentBeginGraySmoke = 30;

    [SerializeField]
    private float m_PercentBeginBlackSmoke = 20;

    [SerializeField]
    private float m_PercentBeginBurn = 15;

    [SerializeField]
    private float m_PercentBurnTick = 2.5f;

    [SerializeField]
    private float m_PeriodBurnTick = 1;

    /// <summary>
    /// Collision strength is clamped to MaxDamageByHit, and hits below MinDamageByHit deal no
    /// damage. Strength at or above VisualParticleDamageByHit spawns sparks.
    /// </summary>
    [SerializeField]
    private float MinDamageByHit = 0.5f;

    [SerializeField]
    private float MaxDamageByHit = 15f;

    [SerializeField]
    private float VisualParticleDamageByHit = 3f;

    [SerializeField]
    private Transform VisualEngineEffect;

    [SerializeField]
    private FloatValue M_DistanceToEngineDamage;

    /// <summary>
    /// Временный визуальный эффект любой приоритетности.
    /// Дает возможность регулировать время жизни визуального эффекта.
    /// </summary>
    private GameObject m_TempVisualEffect;

    /// <summary>
    /// Holds the current damage state; StateDamage reads its integer type back as
    /// VehicleTypeDamage.
    /// </summary>
    private StateManager m_DamageStates;

    private Coroutine m_BurnCoroutine;
    #endregion

    #region Properties

    public float PercentBeginGraySmoke
    {
        get { return m_PercentBeginGraySmoke; }
        set { m_PercentBeginGraySmoke = value; }
    }

    public float PercentBeginBlackSmoke
    {
        get { return m_PercentBeginBlackSmoke; }
        set { m_PercentBeginBlackSmoke = value; }
    }

    public float PercentBeginBurn
    {
        get { return m_PercentBeginBurn; }
        set { m_PercentBeginBurn = value; }
    }

    /// <summary>
    /// Процент от HealthPoints.Max, за который будет убавляться Health в состоянии VehicleStateDamage.Burn.
    /// </summary>
    public float PercentBurnTick
    {
        get { return m_PercentBurnTick; }
        set { m_PercentBurnTick = value; }
    }

    /// <summary>
    /// Период, за который будет сниматься процент жизни (PercentBurnTick), в состоянии  VehicleStateDamage.Burn.
    /// </summary>
    public float PeriodBurnTick
    {
        // Read only when Init builds the wait object, so later changes don't alter the tick
        // interval.
        get { return m_PeriodBurnTick; }
        set { m_PeriodBurnTick = value; }
    }

    public VehicleTypeDamage StateDamage
    {
        get { return (VehicleTypeDamage)m_DamageStates.TypeCurrentState; }
        set { SetState(value); }
    }

    public bool IsBurn
    {
        get { return StateDamage == VehicleTypeDamage.Burn; }
    }

    public bool IsGraySmoke
    {
        get { return StateDamage == VehicleTypeDamage.GraySmoke; }
    }

    public bool IsBlackSmoke
    {
        get { return StateDamage == VehicleTypeDamage.BlackSmoke; }
    }

    public bool IsDestroyed
    {
        get { return StateDamage == VehicleTypeDamage.Destroyed; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Инициализация состояний в области анимации смерти.
    /// </summary>
    private void InitStates()
    {
        m_DamageStates = new StateManager(5, null, -1);

        // Each state is registered with FullRemoveEffects. None has it as its only callback, and
        // BlackSmoke has no callback of its own.
        m_DamageStates.AddState((int)VehicleTypeDamage.None, new TempState(FullRemoveEffects));
        m_DamageStates.AddState((int)VehicleTypeDamage.GraySmoke, new TempState(OnGraySmoke, FullRemoveEffects));
        m_DamageStates.AddState((int)VehicleTypeDamage.BlackSmoke, new TempState(null, FullRemoveEffects));
        m_DamageStates.AddState((int)VehicleTypeDamage.Burn, new TempState(OnBurn, FullRemoveEffects));
        m_DamageStates.AddState((int)VehicleTypeDamage.Destroyed, new TempState(OnDestroyed, FullRemoveEffects));

        SetState(VehicleTypeDamage.None);
    }

    private void OnBurn()
    {
        // Destroys the previous effect first, so only one temporary effect exists at a time.
        VisualEffectController.DestroyGO(m_TempVisualEffect);
        m_TempVisualEffect = CarVisualEffectController.AddFire(new DefaultParameters(VisualEngineEffect), false);

        // Stopping an existing burn loop keeps repeated entries into Burn from running two damage
        // loops.
        if (m_BurnCoroutine != null)
        {
            StopCoroutine(m_BurnCoroutine);
            m_BurnCoroutine = null;
        }
        m_BurnCoroutine = StartCoroutine(Burn());
        if (Burning != null)
        {
            Burning();
        }
    }

    private void OnGraySmoke()
    {
        VisualEffectController.DestroyGO(m_TempVisualEffect);
        Transform point = VisualEngineEffect;
        m_TempVisualEffect = CarVisualEffectController.AddSmoke(new DefaultParameters(point)); 
    }

    private void FullRemoveEffects()
    {
        // Stops every coroutine on this component, including the burn loop.
        StopAllCoroutines();
        RemoveEffects();
    }

    private void RemoveEffects()
    {
        VisualEffectController.DestroyGO(m_TempVisualEffect);
    }

    private void OnDestroyed()
    {
        FullRemoveEffects();

        IncomeDamageInfo info = new IncomeDamageInfo();
        // The explosion carries 100 armor-ignoring damage to nearby objects.
        info.Damage = 100;
        info.IgnoreArmor = true;

        Transform thisTransform = veh.TF;
        VisualEffectController.AddExplosion(new DefaultParameters(thisTransform.position, thisTransform.rotation), info, true, 10, 1);

        // The deformable mesh is passed only when a controller is linked. Deactivating the object
        // afterwards ends its coroutines and collision handling.
        WreckedVehiclesController.PutWreckAtPos(veh, (veh.LinkToController != null) ? veh.LinkToController.GetDeformableMeshFilter() : null);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Установка состояния смерти.
    /// </summary>
    private void SetState(VehicleTypeDamage state)
    {
        m_DamageStates.SetState((int)state);
    }

    #endregion

    #region Private

    protected override void Init()
    {
        base.Init();
        InitMisc();
        // Health-driven states are re-evaluated after every hit, and death forces Destroyed.
        AfterDeath += OnAfterDeath;
        AfterTakenDamage += OnTakenDamage;
        InitStates();
    }

    protected override void Enable()
    {
        base.Enable();
        SetDefault();
    }

    public override void SetDefault()
    {
        // Returns to None before the base reset, clearing effects left from a previous use.
        SetState(VehicleTypeDamage.None);
        base.SetDefault();
    }

    private bool CanSelfDamage()
    {
        // A burning or destroyed vehicle, and any heavy vehicle, takes no self-damage from
        // ordinary collisions.
        switch (StateDamage)
        {
            case VehicleTypeDamage.Burn:
            case VehicleTypeDamage.Destroyed:
                return false;
        }
        return !veh.Details.IsHeavy;
    }

    private void OnCollisionEnter(Collision c)
    {
        // Assumes at least one contact point.
        ContactPoint contact = c.contacts[0];
        Collider myCol = contact.thisCollider;
        Rigidbody r = myCol.attachedRigidbody;
        float mass = r == null ? 1 : r.mass;
        // An impulse of 3000 on a 1000 kg body gives 3, which spawns sparks with the default
        // threshold of 3 and exceeds the 0.5 damage floor.
        float m = Mathf.Clamp((c.impulse / mass).magnitude, 0, MaxDamageByHit);

        if (m >= VisualParticleDamageByHit)
        {
            VisualEffectController.AddSparks(new DefaultParameters(contact.point, Quaternion.identity));
        }

        if (m < MinDamageByHit)
            return;

        Collider otherCol = contact.otherCollider;
        Rigidbody otherRigi = otherCol.attachedRigidbody;
        GameObject otherObj = otherRigi == null ? otherCol.gameObject : otherRigi.gameObject;

        IVehicleCollisionControl iotherVeh = otherObj.GetComponent<IVehicleCollisionControl>();

        bool otherHeavy = false;
        float otherMultiplier = 1;

        if (iotherVeh != null)
        {
            otherHeavy = iotherVeh.IsHeavy;
            otherMultiplier = iotherVeh.MultiplierCollisionDamage;
        }

        bool canSelfDamage = CanSelfDamage();
        // A heavy opponent still deals damage even when self-damage is off.
        if (!canSelfDamage && !otherHeavy)
        {
            return;
        }

        // Engine scaling applies only when the range has a positive Max and an engine point is
        // assigned.
        bool isVisualEngine = M_DistanceToEngineDamage.Max > 0 && VisualEngineEffect != null;
        if (isVisualEngine)
        {
            Vector3 p = contact.point;
            float len = (p - VisualEngineEffect.position).magnitude;
            float percentByDistance = M_DistanceToEngineDamage.ClosestClamp01(len);
            m *= percentByDistance;
        }

        IncomeDamageInfo info = new IncomeDamageInfo();
        // Damage is credited to the other object as both source and owner.
        info.Damage = m * otherMultiplier;
        info.Source = otherObj;
        info.Owner = otherObj.GetComponent<IOwner>();
        SetDamage(info);
    }

    private void OnTakenDamage(MonoBehaviour sender, DamageArgs args)
    {
        OnChangeHealth(HealthPoints);
    }

    private void OnChangeHealth(FloatValue info)
    {
        // After death the state stays Destroyed, whatever later damage reports.
        if (!Lived)
        {
            return;
        }
        if (m_IsLog)
        {
            Debug.LogError("ChangeHealth=" + info.Value);
            Debug.LogError("GraySmoke=" + info.PercentLessOrEqualValue(m_PercentBeginGraySmoke));
        }
        // Burn is tested first, so with the defaults a reading at or below 15 percent enters Burn
        // and one between 15 and 30 enters GraySmoke.
        if (info.PercentLessOrEqualValue(m_PercentBeginBurn))
        {
            SetState(VehicleTypeDamage.Burn);
        }
        else if (info.PercentLessOrEqualValue(m_PercentBeginGraySmoke))
        {
            SetState(VehicleTypeDamage.GraySmoke);
        }
    }

    private void OnAfterDeath(object sender, DeathArgs args)
    {
        SetState(VehicleTypeDamage.Destroyed);
    }

    private void InitMisc()
    {
        m_BurnWait = new WaitForSeconds(m_PeriodBurnTick);
        veh = GetComponent<VehicleInfo>();
    }

    /// <summary>
    /// Снятие процента жизни (PercentBurnTick) через время (PeriodBurnTick).
    /// </summary>
    IEnumerator Burn()
    {
        // Waits one period before the first tick, then removes PercentBurnTick of maximum health
        // each period. With Max 200 and the defaults, that is 5 per second. The loop ends on death
        // or once health rises above the burn threshold.
        yield return m_BurnWait;
        while (Lived && HealthPoints.Value <= HealthPoints.Max * m_PercentBeginBurn / 100)
        {
            SetDamage(HealthPoints.Max * (m_PercentBurnTick / 100));
            yield return m_BurnWait;
        }
        yield break;
    }

    private VehicleInfo veh;

    private YieldInstruction m_BurnWait;

    #endregion
}
