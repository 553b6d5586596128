/*
 * Deals radius-based damage one frame after the object is enabled, and shakes the camera when the
 * player is near. Colliders found by the cast are reduced to one target per rigidbody owner, and
 * only targets with ILifeControl take damage. Damage falls off linearly between the minimum and
 * full radius, measured to each collider's nearest point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExplosionDamage : MonoBehaviour
{
    #region Fields

    public float RadiusShake = 30f;
    public float RadiusDamage = 10f;
    public float MinRadiusDamage = 2f;

    /// <summary>
    /// Static and shared by all instances; cleared at the start of each AddDamage call.
    /// </summary>
    private static List<GameObject> m_Targs = new List<GameObject>(100);
    private OverlapCollidersInfo m_CollidersInfo;

    [SerializeField]
    private PhysicsCastData m_CastData = new PhysicsCastData();

    [SerializeField]
    private IncomeDamageInfo damageInfo;

    private bool m_Init;

    #endregion

    #region Properties

    public PhysicsCastData CastData
    {
        get { return m_CastData; }
        set { m_CastData = value; }
    }

    public IncomeDamageInfo DamageInfo
    {
        set { damageInfo = value; }
    }

    #endregion

    #region Unity lifecycle

    private void OnEnable()
    {
        // Defers AddDamage to the next frame rather than running it inside OnEnable.
        StartCoroutine(YieldAddDamage());
    }

    IEnumerator YieldAddDamage()
    {
        yield return null;
        AddDamage();
    }

    #endregion

    #region Methods

    private void Init()
    {
        // Runs once, lazily, on the first AddDamage call.
        m_Init = true;
        m_CollidersInfo = new OverlapCollidersInfo(-1);
    }

    public void AddDamage()
    {
        if (!m_Init)
        {
            Init();
        }
        // Both radii are clamped: the minimum is at least 1, and the full radius is never below
        // the minimum.
        var minFixedDistance = Mathf.Clamp(MinRadiusDamage, 1, float.MaxValue);
        var fixedRadiusDamage = Mathf.Clamp(RadiusDamage, minFixedDistance, float.MaxValue);
        m_CastData.Radius = fixedRadiusDamage;
        // When no target is set, the cast is made from this object's transform.
        if (m_CastData.Target1 == null)
        {
            m_CastData.Target1 = transform;
        }
        m_CollidersInfo.Cast(m_CastData);
        var center = m_CastData.Center;
        Collider col;
        Rigidbody rigi;
        GameObject obj;
        int num = m_CollidersInfo.Count;
        Collider[] cols = m_CollidersInfo.Colliders;
        m_Targs.Clear();
        for (int i = 0; i < num; i++)
        {
            col = cols[i];
            if (col == null) continue;
            rigi = col.attachedRigidbody;
            obj = (rigi == null) ? col.gameObject : rigi.gameObject;
            // Colliders sharing one rigidbody count as one target; the object is marked before the
            // ILifeControl check.
            if (m_Targs.Contains(obj))
            {
                continue;
            }
            m_Targs.Add(obj);
            ILifeControl iLife = obj.GetComponent<ILifeControl>();
            if (iLife == null) continue;
            // Distance is measured to the collider's closest point, so a large body near the
            // centre is hit at full strength.
            var minToTarget = (col.ClosestPoint(center) - center).magnitude;
            if (minToTarget >= fixedRadiusDamage)
            {
                continue;
            }
            // With RadiusDamage 10 and MinRadiusDamage 2, a target at 6 gets (10-6)/(10-2) = 0.5
            // of the damage, and a target at 2 or closer gets all of it.
            var percentDamage = minToTarget > minFixedDistance ? (fixedRadiusDamage - minToTarget) / (fixedRadiusDamage - minFixedDistance) : 1;
            if (percentDamage < 0)
            {
                percentDamage = 0;
            }
            var squadDamageInfo = damageInfo;
            squadDamageInfo.Damage *= percentDamage;
            iLife.SetDamage(squadDamageInfo);
        }
        // Uses the unclamped RadiusShake from this object's position, independent of the damage
        // radius.
        if ((Player.CurrentObjectPlayerControl.position - transform.position).magnitude < RadiusShake)
        {
            CameraUtillity.MainShake(0.4f);
        }
    }

    #endregion
}
