/*
 * Pooled impact effects by ProjectileHitEffect (index of m_Prefabs): an effect is placed at the hit
 * point facing along the surface normal and switched off after m_LifeTime seconds.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools impact effects per type: CreateProjectileHitEffect takes an idle instance or instantiates
/// the prefab under this object, Update counts down each active effect and moves expired ones back
/// to the idle stack of their type.
/// </summary>
public class BulletHitPoolController : MonoSingleton<BulletHitPoolController>
{
    private struct ActiveEffect
    {
        public GameObject GO;
        public int Type;
        public float Time;
    }

    [SerializeField]
    private GameObject[] m_Prefabs = new GameObject[0];

    [SerializeField]
    private float m_LifeTime = 1f;

    /// <summary>
    /// Idle instances by effect type; a type's stack is created only when its first effect expires.
    /// </summary>
    private readonly Dictionary<int, Stack<GameObject>> m_Idle = new Dictionary<int, Stack<GameObject>>();
    private readonly List<ActiveEffect> m_Active = new List<ActiveEffect>(32);

    public void CreateProjectileHitEffect(int type, ref RaycastHit hit, ref Vector3 dir)
    {
        GameObject go = GetEffect(type);
        if (go == null)
            return;
        // A zero hit normal falls back to the reversed shot direction; if that is zero too, the
        // rotation is identity.
        Vector3 normal = hit.normal.sqrMagnitude > 0f ? hit.normal : -dir;
        go.transform.SetPositionAndRotation(hit.point, normal.sqrMagnitude > 0f ? Quaternion.LookRotation(normal) : Quaternion.identity);
        go.SetActive(true);
        m_Active.Add(new ActiveEffect { GO = go, Type = type, Time = m_LifeTime });
    }

    private GameObject GetEffect(int type)
    {
        Stack<GameObject> idle;
        if (m_Idle.TryGetValue(type, out idle))
        {
            while (idle.Count > 0)
            {
                // Pooled objects destroyed elsewhere compare equal to null and are dropped here.
                GameObject go = idle.Pop();
                if (go != null)
                    return go;
            }
        }
        // A type outside m_Prefabs or an empty slot yields null, so no effect is shown.
        GameObject prefab = type >= 0 && type < m_Prefabs.Length ? m_Prefabs[type] : null;
        return prefab == null ? null : Instantiate(prefab, transform);
    }

    private void Update()
    {
        float dt = TimeManager.TimeDeltaTime;
        // Walking backwards lets RemoveAt drop entries without skipping the next one.
        for (int i = m_Active.Count - 1; i >= 0; i--)
        {
            ActiveEffect eff = m_Active[i];
            eff.Time -= dt;
            if (eff.Time > 0f && eff.GO != null)
            {
                // The list indexer returns a copy of the struct, so the reduced time must be
                // written back.
                m_Active[i] = eff;
                continue;
            }
            m_Active.RemoveAt(i);
            // A destroyed effect is removed from the active list but not pooled.
            if (eff.GO == null)
                continue;
            eff.GO.SetActive(false);
            Stack<GameObject> idle;
            if (!m_Idle.TryGetValue(eff.Type, out idle))
            {
                idle = new Stack<GameObject>();
                m_Idle[eff.Type] = idle;
            }
            idle.Push(eff.GO);
        }
    }
}
