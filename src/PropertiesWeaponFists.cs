/*
 * Unarmed weapon behind the IRangeWeapon interface: Attack reports no hit, while Fire and Reload
 * report success without acting. Initialize binds the weapon data, chooses a projectile factory,
 * caches wait times and projectile data, and attaches the view to the owner's slot anchor.
 * Readiness is a private state that enabling sets to Ready and disabling resets to Busy, stopping
 * the view. The timing coroutines and the spread helpers work on that same state and on
 * CurDispersion.
 */
using UnityEngine;


public class PropertiesWeaponFists : MonoBehaviour, IRangeWeapon
{
    private GlobalWeapon weaponInfo;
    private float CurDispersion = 0;
    private ProjectileData pd = new ProjectileData();
    private CharacterInfo character;

    public IOwner Owner;
    public IViewFireArm ViewControl;
    public IViewFireArm View { get { return ViewControl; } }
    public IGetObject<IProjectile> BulletFactory;

    public FloatValue Dispersion
    {
        get
        {
            // A new value is built on every read, pairing the current spread with the bounds from
            // weaponInfo.
            return new FloatValue
            {
                Value = CurDispersion,
                Min = weaponInfo.DispersionMin,
                Max = weaponInfo.DispersionMax
            };
        }
    }

    public IAmmo Ammo
    {
        get
        {
            return weaponInfo;
        }
    }

    public IRangeWeaponInfo Info { get { return weaponInfo; } }

    YieldInstruction YI_ttbs;
    YieldInstruction YI_ttra;

    /// <summary>
    /// Stays Busy until OnEnable or SetDefaultState moves it.
    /// </summary>
    StateGun SG = StateGun.Busy;

    public bool Attack()
    {
        return false;
    }

    public void SetBusy()
    {
        DisableActionsGun();
        SG = StateGun.Busy;
    }

    /// <summary>
    /// The int is cast straight to StateGun. Asking for the current state changes nothing. Any real
    /// change first stops the view and resets the spread.
    /// </summary>
    public void SetForceState(int NewState)
    {
        StateGun st = (StateGun)NewState;

        if (SG == st) return;
        else
        {
            DisableActionsGun();
            SG = st;
        }
    }

    public void SetDefaultState(bool completeCurrent)
    {
        // completeCurrent has no effect, and the state becomes Ready at once.
        SG = StateGun.Ready;
    }

    public virtual bool Fire()
    {
        return true;
    }

    public virtual void StopFire()
    {
    }

    System.Collections.IEnumerator TimeToBetweenShot()
    {
        SG = StateGun.BetweenShots;
        yield return YI_ttbs;
        SG = StateGun.Ready;
    }

    /// <summary>
    /// After ReloadTime the state returns to Ready, and only then is the cage refilled.
    /// </summary>
    System.Collections.IEnumerator TimeToReload()
    {
        SG = StateGun.Reload;
        yield return YI_ttra;
        SG = StateGun.Ready;
        SetAmmoInCage();
    }

    public virtual bool Reload()
    {
        return true;
    }

    public void InstantlyReload()
    {
    }

    /// <summary>
    /// Reported as 1 or 0 rather than bool. weaponInfo must already be set through Initialize.
    /// </summary>
    public int CanReload { get { return (SG != StateGun.Reload && !weaponInfo.IsFullCage) ? 1 : 0; } }
    public int IsReady { get { return SG == StateGun.Ready ? 1 : 0; } }
    public int IsReload { get { return SG == StateGun.Reload ? 1 : 0; } }
    public int IsAttack { get { return SG == StateGun.BetweenShots ? 1 : 0; } }

    void SetAmmoInCage()
    {
        weaponInfo.ReloadCage();
    }

    /// <summary>
    /// The clamp applies only in the direction of the change. For example, 0.8 plus 0.3 with a
    /// maximum of 1 gives 1.0.
    /// </summary>
    void AddCurDispersion(float addDisp)
    {
        if (addDisp == 0) return;

        CurDispersion += addDisp;

        if (addDisp > 0)
        {
            float maxDisp = weaponInfo.Info.MaxDispersion;
            if (CurDispersion > maxDisp) CurDispersion = maxDisp;
        }
        else
        {
            float minDisp = weaponInfo.Info.MinDispersion;
            if (CurDispersion < minDisp) CurDispersion = minDisp;
        }
    }

    bool CreateBullet()
    {
        Vector3 pos;
        Quaternion rot;
        ViewControl.FirePoint.GetInfo(out pos, out rot, true);

        IProjectile proj;
        Vector3 disp;

        bool getObj = false;

        // Pellets the factory cannot supply are skipped. Spread grows after each pellet, so later
        // pellets in one shot scatter wider. The return value reflects only the last TryGet.
        for (int i = 0; i < weaponInfo.Info.ProjsPerShot; ++i)
        {
            getObj = BulletFactory.TryGet(out proj);

            if (!getObj) continue;

            disp = rot * MathUtils.RandomVectorInsideCone2(CurDispersion);

            AddCurDispersion(weaponInfo.DispersionStep);
            proj.Set(ref pos, ref disp, ref pd);
        }

        return getObj;
    }

    private void OnChangeSkin()
    {
    }

    public void Initialize(IOwner owner, GlobalWeapon wInfo)
    {
        character = owner as CharacterInfo;
        Owner = owner;


        // Unsubscribing from the old info first keeps a re-initialized weapon from handling skin
        // changes twice.
        if (weaponInfo != null)
        {
            weaponInfo.ChangeSkin -= OnChangeSkin;
        }

        weaponInfo = wInfo;

        if (weaponInfo != null)
        {
            weaponInfo.ChangeSkin += OnChangeSkin;
        }

        SetFactoryProjectile(ManagerProjectile.GetIPoolElement((ProjectileType)wInfo.Info.TypeProjectile));

        // The waits are cached so the coroutines can reuse them on every shot and reload.
        YI_ttbs = new WaitForSeconds(wInfo.FireTime);
        YI_ttra = new WaitForSeconds(wInfo.ReloadTime);



        pd.Init(wInfo.Info, wInfo.IsInstantAttack);

        ViewControl.LinkToAnchor(owner.Anchor.GetAnchor(wInfo.Info.SlotType));
        pd.Owner = owner;

    }

    public void SetOwner(IOwner own)
    {
        Owner = own;
        if (own == null)
        {
            // Deactivating triggers OnDisable, which leaves the weapon Busy.
            gameObject.SetActive(false);
        }
        pd.Owner = own;
    }

    public void SetFactoryProjectile(IGetObject<IProjectile> bltFctr)
    {
        // After this call BulletFactory is never null.
        BulletFactory = bltFctr == null ? new EmptyFactoryProjectile() : bltFctr;
    }

    public void Active(bool status)
    {
    }

    void Awake()
    {
        ViewControl = GetComponent<IViewFireArm>();
        if (ViewControl == null)
        {
            // The fallback view keeps ViewControl non-null for every later call.
            ViewControl = new EmptyViewFireArm(transform);
        }
        ViewControl.Settings = new ViewGunSettings { Audio = true, Fire = true, Bullet = true };
    }

    void DisableActionsGun()
    {
        ViewControl.FullStopView();
        CurDispersion = 0;
    }

    void OnDisable()
    {
        DisableActionsGun();
        SG = StateGun.Busy;
    }

    void OnEnable()
    {
        SG = StateGun.Ready;
    }

    enum StateGun
    {
        Busy,
        Ready,
        Reload,
        BetweenShots
    }
}
