/*
 * Pools of projectiles by ProjectileType, made from the prefabs set in the scene (index =
 * ProjectileType). Weapons take a factory from GetIPoolElement; a launched projectile registers
 * itself (CreatedProjectile is raised then) and is advanced by PreUpdate (hit search) and
 * ManualUpdate (movement), which ManagerBindHitsAndProjectiles calls every frame. A finished
 * projectile goes back to its pool inactive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ManagerProjectile : MonoSingleton<ManagerProjectile>
{
    /// <summary>
    /// Фабрика снарядов одного вида; берёт их из пула менеджера, который есть в сцене в момент
    /// запроса.
    /// </summary>
    private sealed class ProjectileFactory : IGetObject<IProjectile>
    {
        private readonly ProjectileType m_Type;

        public ProjectileFactory(ProjectileType type)
        {
            m_Type = type;
        }

        public IProjectile Get()
        {
            IProjectile proj;
            return TryGet(out proj) ? proj : null;
        }

        public bool TryGet(out IProjectile elem)
        {
            Projectile proj;
            if (Can && m_I.TryGetProjectile(m_Type, out proj))
            {
                elem = proj;
                return true;
            }
            elem = null;
            return false;
        }
    }

    public event Action<IProjectile> CreatedProjectile;

    /// <summary>
    /// Префабы снарядов, индекс - ProjectileType.
    /// </summary>
    [SerializeField]
    private Projectile[] m_Prefabs = new Projectile[0];

    private readonly Dictionary<int, Stack<Projectile>> m_Idle = new Dictionary<int, Stack<Projectile>>();
    private readonly List<Projectile> m_Active = new List<Projectile>(64);
    private readonly List<Projectile> m_Update = new List<Projectile>(64);

    private static readonly Dictionary<int, ProjectileFactory> s_Factories = new Dictionary<int, ProjectileFactory>();

    public static IGetObject<IProjectile> GetIPoolElement(ProjectileType type)
    {
        ProjectileFactory factory;
        if (!s_Factories.TryGetValue((int)type, out factory))
        {
            factory = new ProjectileFactory(type);
            s_Factories[(int)type] = factory;
        }
        return factory;
    }

    public int CountActive { get { return m_Active.Count; } }

    public bool TryGetProjectile(ProjectileType type, out Projectile proj)
    {
        int key = (int)type;
        Stack<Projectile> idle;
        if (m_Idle.TryGetValue(key, out idle))
        {
            while (idle.Count > 0)
            {
                proj = idle.Pop();
                if (proj != null)
                    return true;
            }
        }
        Projectile prefab = key >= 0 && key < m_Prefabs.Length ? m_Prefabs[key] : null;
        if (prefab == null)
        {
            proj = null;
            return false;
        }
        proj = Instantiate(prefab, transform);
        proj.PoolType = type;
        proj.gameObject.SetActive(false);
        return true;
    }

    public static void Registry(Projectile proj)
    {
        if (!Can)
            return;
        if (!m_I.m_Active.Contains(proj))
            m_I.m_Active.Add(proj);
        if (m_I.CreatedProjectile != null)
            m_I.CreatedProjectile(proj);
    }

    public static void UnRegistry(Projectile proj)
    {
        if (!Can)
            return;
        m_I.m_Active.Remove(proj);
        Stack<Projectile> idle;
        if (!m_I.m_Idle.TryGetValue((int)proj.PoolType, out idle))
        {
            idle = new Stack<Projectile>();
            m_I.m_Idle[(int)proj.PoolType] = idle;
        }
        if (!idle.Contains(proj))
            idle.Push(proj);
    }

    /// <summary>
    /// Поиск попаданий всех летящих снарядов.
    /// </summary>
    public void PreUpdate()
    {
        m_Update.Clear();
        m_Update.AddRange(m_Active);
        for (int i = 0; i < m_Update.Count; i++)
        {
            if (m_Update[i] != null)
                m_Update[i].PreHitUpdate();
        }
    }

    /// <summary>
    /// Движение всех летящих снарядов.
    /// </summary>
    public void ManualUpdate()
    {
        m_Update.Clear();
        m_Update.AddRange(m_Active);
        for (int i = 0; i < m_Update.Count; i++)
        {
            if (m_Update[i] != null)
                m_Update[i].MoveUpdate();
            else
                m_Active.Remove(m_Update[i]);
        }
    }
}
