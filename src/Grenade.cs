/*
 * A thrown grenade moved only by physics: it reports no hits and has no per-frame movement.
 * ProjDataInit copies the serialized fuse time, 4 s by default, into the projectile lifetime.
 * OnSet fills the damage info and launches the Rigidbody cached in Init.
 */
using UnityEngine;

public class Grenade : Projectile
{
    public override MyEffect[] Effects
    {
        get
        {
            return new MyEffect[0];
        }
    }
    private Rigidbody m_thisRB;
    [SerializeField]
    private float m_lifeTime = 4.0f;
    private IncomeDamageInfo damageInfo = new IncomeDamageInfo();

    public override bool CheckHit()
    {
        return false;
    }

    public override void Move()
    {

    }

    public override void SetHit(float impulse, Vector3 pos)
    {
    }

    protected override void ProjDataInit(ref ProjectileData data)
    {
        base.ProjDataInit(ref data);
        m_LifeTime = m_lifeTime;
    }
    protected override void OnSet()
    {
        damageInfo.Damage = Data.Damage;
        damageInfo.Owner = Data.Owner;
        if (Data.Owner != null)
        {
            damageInfo.Source = Data.Owner.GameObj;
        }
        else
        {
            damageInfo.Source = null;
        }
        // Velocity is the normalized direction times Data.Speed. Spin is random between -180 and
        // 180 on each axis, so every throw tumbles differently.
        m_thisRB.velocity = m_Direction.normalized * Data.Speed;
        m_thisRB.angularVelocity = new Vector3(Random.Range(-180f, 180f), Random.Range(-180f, 180f), Random.Range(-180f, 180f));
    }

    protected override void Init()
    {
        m_thisRB = GetComponent<Rigidbody>();

    }
    protected override void Release()
    {
        Debug.LogError("Empty Release");
    }
}
