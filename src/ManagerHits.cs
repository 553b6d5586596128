/*
 * Collects the hits that projectiles register during their hit search and resolves them once a
 * frame, nearest first per projectile: CreateHit is raised (ManagerEffects hands the projectile's
 * effects to the target), the target's IRangeHitReceiver may absorb the logic impulse, and the
 * projectile gets SetHit with what is left. Hits of a projectile that has stopped checking are
 * skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ManagerHits : MonoBehaviour
{
    private struct RegisteredHit
    {
        public Projectile Projectile;
        public HitInfo Info;
    }

    public static event Action<HitInfo> CreateHit;

    private static readonly List<RegisteredHit> s_Hits = new List<RegisteredHit>(64);
    private static readonly List<RegisteredHit> s_Resolve = new List<RegisteredHit>(64);

    public static void RegistryHit(Projectile proj, HitInfo info)
    {
        s_Hits.Add(new RegisteredHit { Projectile = proj, Info = info });
    }

    public static void Clear()
    {
        s_Hits.Clear();
    }

    public void ManualUpdate()
    {
        s_Resolve.Clear();
        s_Resolve.AddRange(s_Hits);
        s_Hits.Clear();
        for (int i = 0; i < s_Resolve.Count; i++)
        {
            RegisteredHit reg = s_Resolve[i];
            if (reg.Projectile == null || reg.Projectile.IsEndCheckHit)
                continue;
            HitInfo info = reg.Info;
            if (CreateHit != null)
                CreateHit(info);
            float impulse = info.LogicImpulse;
            if (info.Target != null)
            {
                IReceiver receiver = info.Target.GetComponent<IReceiver>();
                if (receiver != null && receiver.RangeHitReceiver != null)
                    receiver.RangeHitReceiver.SetRangeHitAbsorbLogicImpulse(info.Hit, info.Direction, ref impulse);
            }
            reg.Projectile.SetHit(impulse, info.Position);
        }
        s_Resolve.Clear();
    }

    private void OnDestroy()
    {
        s_Hits.Clear();
    }
}
