/*
 * Health and armor of a unit, with its damage, death and resurrection.
 * SetDamage takes damage from armor first and the rest from health (IgnoreArmor sends it all to
 * health). Invulnerable units take no damage, Immortal ones take it but keep at least 1 health
 * point, and DamageExplosionImmune ones ignore explosion damage.
 * When health reaches Min the unit dies once: Lived turns false before any event, so every
 * listener (damage ones included) already sees the death. Raising health above Min again
 * (SetMaxHealth, SetHealth, SetDefault...) resurrects it.
 * Order of events on a hit: PreTakenDamage, the change events (Change, ChangeHealth/ChangeArmor
 * and their UnitStaticEvents twins), AfterTakenDamage, UnitStaticEvents.GlobalTakenDamage, then,
 * on death, BeforeDeath, EmptyDeath, AfterDeath and UnitStaticEvents.Death. The sender of every
 * event is this component.
 * Subclasses extend Init (Awake), Enable (OnEnable), Disable (OnDisable) and SetDefault.
 */
using System;
using UnityEngine;

public class LifeControl : MonoBehaviour, ILifeControl
{
    #region Events

    public event EventHandler<DeathArgs> BeforeDeath;
    public event Action EmptyDeath;
    public event EventHandler<DeathArgs> AfterDeath;

    public event EventHandler<ResurrectionArgs> BeforeResurrection;
    public event Action EmptyResurrection;
    public event EventHandler<ResurrectionArgs> AfterResurrection;

    public event MonoBehaviourEventHandler<LifeArgs> Change;
    public event TemplateEventHandler<FloatValue> ChangeHealth;
    public event TemplateEventHandler<FloatValue> ChangeArmor;

    public event MonoBehaviourEventHandler<DamageArgs> PreTakenDamage;
    public event MonoBehaviourEventHandler<DamageArgs> AfterTakenDamage;

    #endregion

    #region Fields

    /// <summary>
    /// Минимум здоровья бессмертного
    /// </summary>
    private const float ImmortalMinHealth = 1f;

    [SerializeField]
    private FloatValue m_Health = new FloatValue { Value = 100f, Min = 0f, Max = 100f };

    [SerializeField]
    private FloatValue m_Armor = new FloatValue { Value = 0f, Min = 0f, Max = 0f };

    /// <summary>
    /// Получает урон, но не умирает
    /// </summary>
    [SerializeField]
    private bool m_Immortal;

    /// <summary>
    /// Не получает урон
    /// </summary>
    [SerializeField]
    private bool m_Invulnerable;

    [SerializeField]
    private bool m_DamageExplosionImmune;

    [SerializeField]
    protected bool m_IsLog;

    private bool m_Lived = true;
    private bool m_Init;

    private readonly LifeArgs m_LifeArgs = new LifeArgs();

    #endregion

    #region Properties

    public bool Lived { get { return m_Lived; } }

    public bool CanDamage { get { return m_Lived && !m_Invulnerable; } }

    public bool Immortal
    {
        get { return m_Immortal; }
        set { m_Immortal = value; }
    }

    public bool Invulnerable
    {
        get { return m_Invulnerable; }
        set { m_Invulnerable = value; }
    }

    public bool DamageExplosionImmune
    {
        get { return m_DamageExplosionImmune; }
        set { m_DamageExplosionImmune = value; }
    }

    public FloatValue HealthPoints { get { return m_Health; } }

    public FloatValue ArmorPoints { get { return m_Armor; } }

    public float CurrentHealth
    {
        get { return m_Health.Value; }
        set { SetHealth(value); }
    }

    public float CurrentArmor
    {
        get { return m_Armor.Value; }
        set { SetArmor(value); }
    }

    public float MaxHealth { get { return m_Health.Max; } }

    public float MaxArmor { get { return m_Armor.Max; } }

    #endregion

    #region Unity lifecycle

    private void Awake()
    {
        InnerInit();
    }

    private void OnEnable()
    {
        InnerInit();
        Enable();
    }

    private void OnDisable()
    {
        Disable();
    }

    private void InnerInit()
    {
        if (m_Init) return;
        m_Init = true;
        // A unit placed with no health starts dead, without death events.
        m_Lived = m_Health.Value > m_Health.Min;
        Init();
    }

    protected virtual void Init() { }

    protected virtual void Enable() { }

    protected virtual void Disable() { }

    #endregion

    #region Health and armor

    /// <summary>
    /// Полное восстановление: здоровье и броня до максимума (воскрешает мёртвого).
    /// </summary>
    public virtual void SetDefault()
    {
        InnerSet(m_Health.Max, float.NaN, float.NaN, m_Armor.Max, float.NaN, float.NaN);
    }

    /// <summary>
    /// NaN leaves a part as it is. Min and Max are applied first, then the value is clamped to
    /// them; for example SetHealth(max: 150) keeps the current value (or lowers it to 150).
    /// </summary>
    public void SetHealth(float value = float.NaN, float min = float.NaN, float max = float.NaN)
    {
        InnerSet(value, min, max, float.NaN, float.NaN, float.NaN);
    }

    public void SetArmor(float value = float.NaN, float min = float.NaN, float max = float.NaN)
    {
        InnerSet(float.NaN, float.NaN, float.NaN, value, min, max);
    }

    public void SetMaxHealth() { SetHealth(m_Health.Max); }

    public void SetMinHealth() { SetHealth(m_Health.Min); }

    public void SetValueHealth(float value) { SetHealth(value); }

    public void SetMaxArmor() { SetArmor(m_Armor.Max); }

    public void SetMinArmor() { SetArmor(m_Armor.Min); }

    public void SetValueArmor(float value) { SetArmor(value); }

    private static FloatValue Calculate(FloatValue fv, float value, float min, float max)
    {
        if (!float.IsNaN(min)) fv.Min = min;
        if (!float.IsNaN(max)) fv.Max = max;
        if (fv.Max < fv.Min) fv.Max = fv.Min;
        fv.Set(float.IsNaN(value) ? fv.Value : value);
        return fv;
    }

    private static bool Differ(FloatValue a, FloatValue b)
    {
        return a.Value != b.Value || a.Min != b.Min || a.Max != b.Max;
    }

    /// <summary>
    /// Applies new health and armor; health above Min revives a dead unit, health at Min kills a
    /// living one (unless Immortal, which keeps 1 point).
    /// </summary>
    private void InnerSet(float hValue, float hMin, float hMax, float aValue, float aMin, float aMax)
    {
        InnerInit();
        FloatValue health = Calculate(m_Health, hValue, hMin, hMax);
        FloatValue armor = Calculate(m_Armor, aValue, aMin, aMax);

        bool revive = !m_Lived && health.Value > health.Min;
        bool die = m_Lived && health.Value <= health.Min;
        if (die && m_Immortal)
        {
            health.Set(ImmortalHealth(health));
            die = health.Value <= health.Min;
        }

        bool changeHealth = Differ(health, m_Health);
        bool changeArmor = Differ(armor, m_Armor);

        if (revive)
        {
            OnBeforeResurrection();
        }

        m_Health = health;
        m_Armor = armor;
        if (revive) m_Lived = true;
        if (die) m_Lived = false;

        RaiseChange(changeHealth, changeArmor);

        if (revive)
        {
            OnResurrection();
        }
        else if (die)
        {
            OnDeath(CreateDamageArgs(new IncomeDamageInfo()));
        }
    }

    private float ImmortalHealth(FloatValue health)
    {
        float min = health.Min + ImmortalMinHealth;
        return min > health.Max ? health.Max : min;
    }

    #endregion

    #region Damage

    public void SetDamage(float damage)
    {
        SetDamage(new IncomeDamageInfo { Damage = damage });
    }

    public void SetDamage(IncomeDamageInfo info)
    {
        InnerInit();
        if (!m_Lived || m_Invulnerable || !(info.Damage > 0f))
            return;
        if (info.Explosion && m_DamageExplosionImmune)
            return;

        var args = CreateDamageArgs(info);
        var pre = PreTakenDamage;
        if (pre != null) pre(this, args);
        // A listener may have killed or protected the unit.
        if (!m_Lived || m_Invulnerable)
            return;

        float damage = info.Damage;
        float toArmor = 0f;
        FloatValue armor = m_Armor;
        if (!info.IgnoreArmor)
        {
            float available = armor.Value - armor.Min;
            if (available > 0f)
            {
                toArmor = damage < available ? damage : available;
                armor.Set(armor.Value - toArmor);
                damage -= toArmor;
            }
        }

        FloatValue health = m_Health;
        float floor = m_Immortal ? ImmortalHealth(health) : health.Min;
        float availableHealth = health.Value - floor;
        float toHealth = 0f;
        if (availableHealth > 0f && damage > 0f)
        {
            toHealth = damage < availableHealth ? damage : availableHealth;
            health.Set(health.Value - toHealth);
        }

        args.Output.ReceiverDmg = toArmor + toHealth;
        args.Output.SetSpecificDamage(toArmor, toHealth);

        bool changeHealth = Differ(health, m_Health);
        bool changeArmor = Differ(armor, m_Armor);
        m_Health = health;
        m_Armor = armor;
        bool die = !m_Immortal && m_Health.Value <= m_Health.Min;
        if (die) m_Lived = false;

        if (m_IsLog)
            Debug.Log(name + " damage " + info.Damage + ": armor -" + toArmor + ", health -" + toHealth + (die ? ", death" : ""));

        RaiseChange(changeHealth, changeArmor);

        var after = AfterTakenDamage;
        if (after != null) after(this, args);
        var global = UnitStaticEvents.GlobalTakenDamage;
        if (global != null) global(this, args);

        if (die)
        {
            OnDeath(args);
        }
    }

    /// <summary>
    /// Kills at once: all health is lost (armor is ignored). Protected units (Immortal or
    /// Invulnerable) survive unless ignoreProtection.
    /// </summary>
    public void Kill(GameObject source, bool ignoreProtection = false)
    {
        InnerInit();
        if (!m_Lived)
            return;
        if (!ignoreProtection && (m_Immortal || m_Invulnerable))
            return;

        var info = new IncomeDamageInfo
        {
            Damage = m_Health.Value - m_Health.Min,
            IgnoreArmor = true,
            Source = source,
            Owner = source == null ? null : source.GetComponent<IOwner>()
        };
        var args = CreateDamageArgs(info);
        args.Output.ReceiverDmg = info.Damage;
        args.Output.SetSpecificDamage(0f, info.Damage);

        FloatValue health = m_Health;
        health.Set(health.Min);
        bool changeHealth = Differ(health, m_Health);
        m_Health = health;
        m_Lived = false;

        RaiseChange(changeHealth, false);
        OnDeath(args);
    }

    private DamageArgs CreateDamageArgs(IncomeDamageInfo info)
    {
        var args = new DamageArgs();
        args.Income = info;
        return args;
    }

    #endregion

    #region Events raising

    private void RaiseChange(bool changeHealth, bool changeArmor)
    {
        if (!changeHealth && !changeArmor)
            return;

        // Both values are always filled; the flags tell which one changed.
        m_LifeArgs.Reset();
        m_LifeArgs.Health = m_Health;
        m_LifeArgs.Armor = m_Armor;
        m_LifeArgs.ChangeHealth = changeHealth;
        m_LifeArgs.ChangeArmor = changeArmor;
        var change = Change;
        if (change != null) change(this, m_LifeArgs);

        if (changeHealth)
        {
            var h = ChangeHealth;
            if (h != null) h(m_Health);
            var gh = UnitStaticEvents.ChangeHealth;
            if (gh != null) gh(this, m_Health);
        }
        if (changeArmor)
        {
            var a = ChangeArmor;
            if (a != null) a(m_Armor);
            var ga = UnitStaticEvents.ChangeArmor;
            if (ga != null) ga(this, m_Armor);
        }
    }

    private void OnDeath(DamageArgs damage)
    {
        var args = new DeathArgs();
        args.Damage = damage;

        var before = BeforeDeath;
        if (before != null) before(this, args);
        var empty = EmptyDeath;
        if (empty != null) empty();
        var after = AfterDeath;
        if (after != null) after(this, args);
        var global = UnitStaticEvents.Death;
        if (global != null) global(this, args);
    }

    private void OnBeforeResurrection()
    {
        var before = BeforeResurrection;
        if (before != null) before(this, new ResurrectionArgs());
    }

    private void OnResurrection()
    {
        var empty = EmptyResurrection;
        if (empty != null) empty();
        var after = AfterResurrection;
        if (after != null) after(this, new ResurrectionArgs());
    }

    #endregion
}
