/*
 * Base of every gun (pistols, rifles, shotgun, sniper, launcher, minigun, tank gun), run as a state
 * machine: Busy, Ready, Reload, BetweenShots, and PrepareReady for guns that must spin up first.
 * Initialize wires the owner, ammo, projectile factory, timings and view anchor, and must run
 * before Fire or Reload. Fire works only in Ready: with ammo in the cage it launches ProjsPerShot
 * projectiles from the fire point at once, takes one round and waits FireTime; with an empty cage
 * it plays the empty shot. Reload refills the cage after ReloadTime. The spread grows by the step
 * with every projectile and falls back by DecreaseDispersion per second. Disabling forces Busy and
 * enabling sets Ready; every interrupted action goes through DisableActionsGun.
 */
using System.Collections;
using UnityEngine;

public class PropertiesWeapon : MonoBehaviour, IRangeWeapon
{
    protected enum StateGun { Busy, Ready, Reload, BetweenShots, PrepareReady }

    public IViewFireArm View { get { return m_ViewControl; } }

    public IOwner Owner { get { return m_Owner; } }

    public IAmmo Ammo { get { return weaponInfo; } }

    public IRangeWeaponInfo Info { get { return weaponInfo; } }

    public FloatValue Dispersion { get { return new FloatValue { Value = CurDispersion, Min = weaponInfo.DispersionMin, Max = weaponInfo.DispersionMax }; } }

    protected GlobalWeapon weaponInfo;
    protected float CurDispersion = 0f;

    #region Колбеки
    protected IOwner m_Owner;
    protected IViewFireArm m_ViewControl;
    protected IGetObject<IProjectile> m_BulletFactory;
    #endregion

    #region States
    /// <summary>
    /// Created once in Initialize and reused by every timer coroutine; null until Initialize runs.
    /// </summary>
    private YieldInstruction YI_ttbs;
    private YieldInstruction YI_ttra;
    protected StateGun SG = StateGun.Busy;
    #endregion

    protected ProjectileData pd = new ProjectileData();

    /// <summary>
    /// Handle of the one running timer coroutine, kept so DisableActionsGun can stop it.
    /// </summary>
    private Coroutine curAction = null;

    public void SetBusy()
    {
        DisableActionsGun();
        SG = StateGun.Busy;
    }

    /// <summary>
    /// The int is cast to StateGun; asking for the current state does nothing, while any other
    /// state first interrupts the running action.
    /// </summary>
    public void SetForceState(int NewState)
    {
        StateGun g = (StateGun)NewState;
        if (SG == g)
            return;
        DisableActionsGun();
        SG = g;
    }

    /// <summary>
    /// Sets Ready without stopping a running timer, which will set Ready again when it finishes.
    /// </summary>
    public void SetDefaultState(bool completeCurrent)
    {
        SG = StateGun.Ready;
    }

    public virtual bool Fire()
    {
        if (SG != StateGun.Ready)
            return false;
        // An empty cage starts no timer, so the state stays Ready and the call returns false.
        if (weaponInfo.IsEmptyCage)
        {
            m_ViewControl.PlayEmptyShot();
            return false;
        }
        // One round is taken per shot whatever ProjsPerShot is; if the factory gave nothing, no
        // ammo is spent, yet the timer still runs and the call returns true.
        if (CreateBullet())
        {
            weaponInfo.AddCageAmmo(-1);
            m_ViewControl.PlayShot();
        }
        else
            m_ViewControl.PlayEmptyShot();
        curAction = StartCoroutine(TimeToBetweenShot());
        return true;
    }

    public virtual void StopFire()
    {
    }

    private IEnumerator TimeToBetweenShot()
    {
        // This runs inside StartCoroutine, before it returns, so the caller of Fire already sees
        // BetweenShots.
        SG = StateGun.BetweenShots;
        yield return YI_ttbs;
        SG = StateGun.Ready;
        curAction = null;
    }

    private IEnumerator TimeToReload()
    {
        SG = StateGun.Reload;
        yield return YI_ttra;
        SG = StateGun.Ready;
        curAction = null;
        // The cage is refilled only after the full delay; an interrupted reload leaves it
        // unchanged.
        SetAmmoInCage();
    }

    public virtual bool Reload()
    {
        if (SG != StateGun.Ready || weaponInfo.IsFullCage) return false;

        m_ViewControl.PlayReload();

        curAction = StartCoroutine(TimeToReload());
        return true;
    }

    public void InstantlyReload()
    {
        // Skips the timer and also works from BetweenShots or Reload, but never from Busy.
        if (SG == StateGun.Busy || weaponInfo.IsFullCage) return;
        DisableActionsGun();
        SetAmmoInCage();
        SG = StateGun.Ready;
    }

    public int CanReload { get { return (SG != StateGun.Reload && weaponInfo.IsFullCage == false) ? 1 : 0; } }
    public int IsReady { get { return (SG == StateGun.Ready) ? 1 : 0; } }
    public int IsReload { get { return (SG == StateGun.Reload) ? 1 : 0; } }
    public int IsAttack { get { return (SG == StateGun.BetweenShots) ? 1 : 0; } }

    private void SetAmmoInCage()
    {
        weaponInfo.ReloadCage();
    }

    protected void AddCurDispersion(float addDisp)
    {
        if (addDisp == 0)
            return;

        CurDispersion += addDisp;

        // Clamping follows the direction of change: with max 5 and current 4.5, adding 1 gives 5.
        if (addDisp > 0)
        {
            var maxDispValue = weaponInfo.Info.MaxDispersion;
            if (CurDispersion > maxDispValue)
                CurDispersion = maxDispValue;
        }
        else
        {
            var minDispValue = weaponInfo.Info.MinDispersion;
            if (CurDispersion < minDispValue)
                CurDispersion = minDispValue;
        }
    }

    protected bool CreateBullet()
    {
        IProjectile proj;
        Vector3 pos;
        Quaternion rot;
        m_ViewControl.FirePoint.GetInfo(out pos, out rot);
        Vector3 dir;
        bool res = false;
        for (int i = 0; i < weaponInfo.Info.ProjsPerShot; i++)
        {
            if (!m_BulletFactory.TryGet(out proj))
                continue;
            res = true;
            // Each projectile gets its own random direction inside the current cone, and the
            // spread grows after each one; with step 0.5 from 0, three pellets use cones 0, 0.5
            // and 1, capped at the maximum.
            dir = rot * MathUtils.RandomVectorInsideCone2(CurDispersion);

            AddCurDispersion(weaponInfo.DispersionStep);

            proj.Set(ref pos, ref dir, ref pd);
        }
        return res;
    }

    protected virtual void OnChangeSkin()
    {
    }

    public void Initialize(IOwner owner, GlobalWeapon wInfo)
    {
        m_Owner = owner;

        // The handler is moved off the previous weapon so a repeated Initialize leaves a single
        // subscription.
        if (weaponInfo != null)
            weaponInfo.ChangeSkin -= OnChangeSkin;
        weaponInfo = wInfo;
        if (weaponInfo != null)
            weaponInfo.ChangeSkin += OnChangeSkin;

        OnChangeSkin();

        SetFactoryProjectile(ManagerProjectile.GetIPoolElement((ProjectileType)wInfo.Info.TypeProjectile));

        YI_ttbs = new WaitForSeconds(wInfo.FireTime);
        YI_ttra = new WaitForSeconds(wInfo.ReloadTime);

        pd.Init(wInfo.Info, wInfo.IsInstantAttack);
        if (owner != null && owner.Anchor != null)
            m_ViewControl.LinkToAnchor(owner.Anchor.GetAnchor(wInfo.Info.SlotType));
        pd.Owner = owner;
    }

    public void SetOwner(IOwner own)
    {
        m_Owner = own;
        // Deactivating the object runs OnDisable, which stops actions and sets Busy.
        if (own == null)
            gameObject.SetActive(false);
        pd.Owner = own;
    }

    public void SetFactoryProjectile(IGetObject<IProjectile> bltFctr)
    {
        // An empty factory stands in for null, so CreateBullet never has to check it.
        m_BulletFactory = bltFctr ?? new EmptyFactoryProjectile();
    }

    protected void Awake()
    {
        m_ViewControl = GetComponent<IViewFireArm>();
        // A fallback view lets the firing code call the view without null checks.
        if (m_ViewControl == null)
            m_ViewControl = new EmptyViewFireArm(transform);
        m_ViewControl.Settings = new ViewGunSettings { Audio = true, Fire = true, Bullet = true };
    }

    protected virtual void Update()
    {
        // The spread decays every frame except between shots: with DecreaseDispersion 2 and a 0.1
        // s frame it drops by 0.2, clamped at the minimum.
        if (weaponInfo != null && SG != StateGun.BetweenShots && CurDispersion > 0f)
            AddCurDispersion(-weaponInfo.Info.DecreaseDispersion * TimeManager.TimeDeltaTime);
    }

    protected virtual void DisableActionsGun()
    {
        m_ViewControl.FullStopView();
        if (curAction != null)
        {
            StopCoroutine(curAction);
            curAction = null;
        }
        // Interrupting sets the spread straight to zero, without clamping to the minimum.
        CurDispersion = 0.0f;
    }

    protected virtual void OnDisable()
    {
        DisableActionsGun();
        SG = StateGun.Busy;
    }

    protected virtual void OnEnable()
    {
        SG = StateGun.Ready;
    }
}
