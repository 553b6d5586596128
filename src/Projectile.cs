/*
 * Base of the pooled projectiles (Rocket, RocketTank, Grenade). Set launches the projectile from a
 * point in a direction with the shot's data, activates it and registers it with ManagerProjectile.
 * Every frame the manager first lets it look for hits (PreHitUpdate: the cast starts at the current
 * position, CheckHit casts and registers hits with ManagerHits, which calls SetHit), then moves it
 * (MoveUpdate). It finishes when its life time (distance / speed, or one frame for an instant shot)
 * runs out or when SetHit sets Finish; then Release runs and it goes back to the pool inactive.
 * EventActive reports activation (1) and deactivation (0).
 */
using System;
using UnityEngine;

public abstract class Projectile : MonoBehaviour, IProjectile, IEffectDealer, IMonoEventActive
{
    public event Action<MonoBehaviour, int> EventActive;

    [SerializeField]
    protected PhysicsCastData m_CastData = new PhysicsCastData();

    protected CastHitsInfo hitsInfo;

    [NonSerialized]
    public ProjectileData Data;

    protected Transform m_TF;
    protected GameObject m_GO;
    protected Vector3 m_Direction;

    /// <summary>
    /// Сколько секунд снаряду осталось жить.
    /// </summary>
    protected float m_LifeTime;

    /// <summary>
    /// Снаряд больше не ищет попаданий.
    /// </summary>
    protected bool isEndCheckHit;

    /// <summary>
    /// Снаряд больше не двигается.
    /// </summary>
    [NonSerialized]
    public bool EndMove;

    /// <summary>
    /// Снаряд закончил работу и вернётся в пул.
    /// </summary>
    [NonSerialized]
    public bool Finish;

    private bool m_IsInit;
    private bool m_IsActive;
    private RaycastHit[] m_SortedHits = new RaycastHit[0];

    #region Properties

    public GameObject GO { get { return m_GO; } }

    public Vector3 Direction { get { return m_Direction; } }

    public float LifeTime { get { return m_LifeTime; } }

    public bool IsEndCheckHit { get { return isEndCheckHit; } }

    public bool IsActive { get { return m_IsActive; } }

    public IOwner Owner { get { return Data.Owner; } }

    public ProjectileData GetData { get { return Data; } }

    /// <summary>
    /// Вид снаряда в пуле ManagerProjectile.
    /// </summary>
    [NonSerialized]
    public ProjectileType PoolType;

    #endregion

    #region Abstract

    public abstract MyEffect[] Effects { get; }

    /// <summary>
    /// Каст на путь за кадр (на всю дальность у мгновенного выстрела); попадания регистрируются.
    /// </summary>
    public virtual bool CheckHit()
    {
        m_CastData.Distance = Data.Instantly ? Data.MaxDistance : Data.Speed * TimeManager.TimeDeltaTime;
        Cast();

        bool result = hitsInfo.Count > 0;
        if (result)
            CallRegistryHit();
        return result;
    }

    public abstract void Move();

    public abstract void SetHit(float impulse, Vector3 pos);

    protected abstract void OnSet();

    protected abstract void Init();

    protected virtual void Release() { }

    #endregion

    protected virtual void Awake()
    {
        InnerInit();
    }

    private void InnerInit()
    {
        if (m_IsInit)
            return;
        m_IsInit = true;
        m_TF = transform;
        m_GO = gameObject;
        Init();
        if (hitsInfo == null)
            hitsInfo = new CastHitsInfo();
    }

    public void Set(ref Vector3 pos, ref Vector3 dir, ref ProjectileData data)
    {
        InnerInit();
        m_Direction = dir.sqrMagnitude > 0f ? dir.normalized : m_TF.forward;
        m_TF.position = pos;
        m_TF.rotation = Quaternion.LookRotation(m_Direction);
        Data = data;
        isEndCheckHit = false;
        EndMove = false;
        Finish = false;
        ProjDataInit(ref Data);
        m_IsActive = true;
        m_GO.SetActive(true);
        OnSet();
        ManagerProjectile.Registry(this);
        if (EventActive != null)
            EventActive(this, 1);
    }

    /// <summary>
    /// Время жизни: дальность / скорость; мгновенный выстрел живёт один кадр.
    /// </summary>
    protected virtual void ProjDataInit(ref ProjectileData data)
    {
        m_LifeTime = data.Instantly || data.Speed <= 0f ? 0f : data.MaxDistance / data.Speed;
    }

    /// <summary>
    /// Каст из текущего положения по направлению полёта (дистанцию задаёт CheckHit).
    /// </summary>
    protected virtual void Cast()
    {
        m_CastData.Direction = m_Direction;
        hitsInfo.Cast(m_CastData);
    }

    /// <summary>
    /// Регистрирует попадания последнего каста в ManagerHits, от ближнего к дальнему, кроме самого
    /// снаряда и владельца.
    /// </summary>
    protected virtual void CallRegistryHit()
    {
        int count = hitsInfo.Count;
        if (count <= 0)
            return;
        if (m_SortedHits.Length < count)
            m_SortedHits = new RaycastHit[count];
        Array.Copy(hitsInfo.Hits, m_SortedHits, count);
        Array.Sort(m_SortedHits, 0, count, HitsUtility.CompareByDistance);
        for (int i = 0; i < count; i++)
        {
            RaycastHit hit = m_SortedHits[i];
            if (hit.collider == null)
                continue;
            Transform hitTF = hit.collider.transform;
            if (hitTF.IsChildOf(m_TF))
                continue;
            if (Data.Owner != null && Data.Owner.CheckIgnoreObject(hitTF))
                continue;
            ManagerHits.RegistryHit(this, ProjectileUtility.GetProjectileHitInfo(this, ref hit));
        }
    }

    /// <summary>
    /// Поиск попаданий (до движения).
    /// </summary>
    public void PreHitUpdate()
    {
        if (!m_IsActive || isEndCheckHit || Finish)
            return;
        Vector3 pos = m_TF.position;
        m_CastData.Position1 = pos;
        m_CastData.Position2 = pos;
        CheckHit();
    }

    /// <summary>
    /// Движение и время жизни; по окончании снаряд возвращается в пул.
    /// </summary>
    public void MoveUpdate()
    {
        if (!m_IsActive)
            return;
        if (!EndMove && !Finish)
            Move();
        m_LifeTime -= TimeManager.TimeDeltaTime;
        if (m_LifeTime <= 0f)
            Finish = true;
        if (Finish)
            Deactivate();
    }

    /// <summary>
    /// Снять снаряд: Release, выключить и вернуть в пул.
    /// </summary>
    public void Deactivate()
    {
        if (!m_IsActive)
            return;
        m_IsActive = false;
        Release();
        if (m_GO != null)
            m_GO.SetActive(false);
        ManagerProjectile.UnRegistry(this);
        if (EventActive != null)
            EventActive(this, 0);
    }
}
