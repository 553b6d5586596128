/*
 * A grenade weapon run as a state machine with the states Busy, Ready, Reload and BetweenShots.
 * Initialize wires up the owner, ammo, projectile factory, timings and view anchor, and it must
 * run before Fire or Reload. Fire is allowed only in Ready; it starts the between-shots wait and a
 * separate throw that lands 0.917 s later. Reload and InstantlyReload refill the cage. Disabling
 * forces Busy and enabling sets Ready, and every interrupted action goes through
 * DisableActionsGun.
 */
using PrilaVan;
using System.Collections;
using UnityEngine;

public class PropertiesGrenade : MonoBehaviour, IRangeWeapon, ITracedWeapon
{

    public IViewFireArm View { get { return m_ViewControl; } }


    public IOwner Owner
    {
        get
        {
            return m_Owner;
        }
    }
    public IAmmo Ammo { get { return weaponInfo; } }
    public IRangeWeaponInfo Info { get { return weaponInfo; } }

    public FloatValue Dispersion { get { return new FloatValue { Value = CurDispersion, Min = weaponInfo.DispersionMin, Max = weaponInfo.DispersionMax }; } }


    private enum StateGun { Busy, Ready, Reload, BetweenShots }

    GlobalWeapon weaponInfo;
    private float CurDispersion = 0f;

    #region Колбеки
    IOwner m_Owner;
    IViewFireArm m_ViewControl;
    IGetObject<IProjectile> m_BulletFactory;
    #endregion

    #region States
    private YieldInstruction YI_ttbs;
    private YieldInstruction YI_ttra;
    private StateGun SG = StateGun.Busy;
    #endregion

    Coroutine curAction = null;

    public void SetBusy()
    {
        DisableActionsGun();
        SG = StateGun.Busy;
    }

    public void SetForceState(int NewState)
    {
        // The int follows enum order: 0 Busy, 1 Ready, 2 Reload, 3 BetweenShots. Asking for the
        // current state changes nothing.
        StateGun g = (StateGun)NewState;
        if (SG == g)
            return;
        DisableActionsGun();
        SG = g;
    }

    public void SetDefaultState(bool completeCurrent)
    {
        // completeCurrent is ignored and running waits are not stopped, so a pending between-shots
        // or reload wait still sets Ready when it ends.
        SG = StateGun.Ready;
    }

    ProjectileData pd = new ProjectileData();

    public virtual bool Fire()
    {
        if (SG != StateGun.Ready)
            return false;

        // curAction holds only the between-shots wait; the delayed throw runs as its own
        // coroutine.
        curAction = StartCoroutine(TimeToBetweenShot());

        m_lateFireCoroutine = LateFire();
        StartCoroutine(m_lateFireCoroutine);
        return true;
    }
    YieldInstruction m_waitFire = new WaitForSeconds(0.917f);
    IEnumerator m_lateFireCoroutine;
    IEnumerator LateFire()
    {
        yield return m_waitFire;
        // Ammo is taken only when the cage had ammo and CreateBullet reports success; otherwise
        // the empty-shot view plays.
        if (weaponInfo.IsEmptyCage == false && CreateBullet())
        {
            weaponInfo.AddCageAmmo(-1);
            m_ViewControl.PlayShot();
        }
        else
        {
            m_ViewControl.PlayEmptyShot();
        }
    }

    public virtual void StopFire()
    {
    }
    IEnumerator TimeToBetweenShot()
    {
        SG = StateGun.BetweenShots;
        yield return YI_ttbs;
        SG = StateGun.Ready;
    }
    IEnumerator TimeToReload()
    {
        SG = StateGun.Reload;
        yield return YI_ttra;
        SG = StateGun.Ready;
        SetAmmoInCage();
    }
    public virtual bool Reload()
    {
        // Needs Ready and a cage that is not full. The cage is refilled only when the ReloadTime
        // wait ends.
        if (SG != StateGun.Ready || weaponInfo.IsFullCage) return false;

        m_ViewControl.PlayReload();

        curAction = StartCoroutine(TimeToReload());
        return true;
    }
    public void InstantlyReload()
    {
        // Unlike Reload, this also works during Reload or BetweenShots: it cancels the running
        // wait, refills the cage and goes straight to Ready. Only Busy or a full cage refuse it.
        if (SG == StateGun.Busy || weaponInfo.IsFullCage) return;
        DisableActionsGun();
        SetAmmoInCage();
        SG = StateGun.Ready;
    }
    public int CanReload { get { return (SG != StateGun.Reload && weaponInfo.IsFullCage == false) ? 1 : 0; } }
    public int IsReady { get { return (SG == StateGun.Ready) ? 1 : 0; } }
    public int IsReload { get { return (SG == StateGun.Reload) ? 1 : 0; } }

    public int IsAttack { get { return (SG == StateGun.BetweenShots) ? 1 : 0; } }

    public float Vel { get { return pd.Speed; } }

    private void SetAmmoInCage()
    {
        weaponInfo.ReloadCage();
    }

    void AddCurDispersion(float addDisp)
    {
        // Zero is ignored. Growth is capped at MaxDispersion and shrinking at MinDispersion; for
        // example, 0.8 plus a 0.3 step with a maximum of 1 gives 1.
        if (addDisp == 0)
            return;

        CurDispersion += addDisp;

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

    private bool CreateBullet()
    {
        IProjectile proj;
        Vector3 pos;
        Quaternion rot;
        m_ViewControl.FirePoint.GetInfo(out pos, out rot);
        Vector3 dir;
        bool res = false;
        // Launches ProjsPerShot projectiles from the fire point, each in a random cone of the
        // current dispersion. The cone widens by DispersionStep after each projectile, so later
        // projectiles of one shot spread more.
        for (int i = 0; i < weaponInfo.Info.ProjsPerShot; i++)
        {

            res = m_BulletFactory.TryGet(out proj);
            if (!res)
                continue;
            dir = rot * MathUtils.RandomVectorInsideCone2(CurDispersion);

            AddCurDispersion(weaponInfo.DispersionStep);

            proj.Set(ref pos, ref dir, ref pd);
        }
        // The result comes from the last TryGet only. With 3 projectiles per shot and the third
        // failing, it is false even though two were launched.
        return res;
    }

    void OnChangeSkin()
    {

    }

    TraceArgs m_trArgs = new TraceArgs();
    TraceArgs ITracedWeapon.GetTraceArgs()
    {
        Quaternion rot;
        m_ViewControl.FirePoint.GetInfo(out m_trArgs.pos, out rot);
        m_trArgs.dir = rot * TransUtil.V3Forward;
        m_trArgs.vel = pd.Speed;
        // A trace is wanted only when a throw could start now, that is, in Ready with ammo in the
        // cage.
        m_trArgs.need = SG == StateGun.Ready && weaponInfo.IsEmptyCage == false;
        return m_trArgs;
    }

    public void Initialize(IOwner owner, GlobalWeapon wInfo)
    {

        m_Owner = owner;

        // The ChangeSkin handler moves from the previous weapon to the new one, so it is never
        // subscribed twice.
        if (weaponInfo != null)
            weaponInfo.ChangeSkin -= OnChangeSkin;
        weaponInfo = wInfo;
        if (weaponInfo != null)
            weaponInfo.ChangeSkin += OnChangeSkin;

        OnChangeSkin();

        SetFactoryProjectile(ManagerProjectile.GetIPoolElement((ProjectileType)wInfo.Info.TypeProjectile));

        // The wait objects are built once here from FireTime and ReloadTime and reused by every
        // shot and reload.
        YI_ttbs = new WaitForSeconds(wInfo.FireTime);
        YI_ttra = new WaitForSeconds(wInfo.ReloadTime);

        // The second argument is true only when the owner's GameObject is the player's.
        pd.Init(wInfo.Info, Player.Info.GO == owner.GameObj);
        m_ViewControl.LinkToAnchor(owner.Anchor.GetAnchor(wInfo.Info.SlotType));
        pd.Owner = owner;
    }

    public void SetOwner(IOwner own)
    {
        m_Owner = own;
        // A null owner deactivates the object, which puts the gun in Busy through OnDisable.
        if (own == null)
        {
            gameObject.SetActive(false);
        }
        pd.Owner = own;
    }

    public void SetFactoryProjectile(IGetObject<IProjectile> bltFctr)
    {
        // A null factory is replaced, so CreateBullet never calls through null.
        m_BulletFactory = bltFctr ?? new EmptyFactoryProjectile();
    }
    private void Awake()
    {
        m_ViewControl = GetComponent<IViewFireArm>();
        // Without an IViewFireArm on the object, a no-op view is used, so calls on the view stay
        // valid.
        if (m_ViewControl == null)
            m_ViewControl = new EmptyViewFireArm();
        m_ViewControl.Settings = new ViewGunSettings { Audio = true, Fire = true, Bullet = true };
    }
    void DisableActionsGun()
    {
        m_ViewControl.FullStopView();
        if (curAction != null)
        {
            StopCoroutine(curAction);
            curAction = null;
        }
        if (m_lateFireCoroutine != null)
        {
            StopCoroutine(m_lateFireCoroutine);
            m_lateFireCoroutine = null;
        }
        // Stopping any action also resets the spread, so the next shot starts from zero
        // dispersion.
        CurDispersion = 0.0f;
    }

    private void OnDisable()
    {
        DisableActionsGun();
        SG = StateGun.Busy;
    }

    private void OnEnable()
    {
        SG = StateGun.Ready;
    }
}
