/*
 * Sets the two cast points heightHit above and below the rocket before the base cast; with 0.3 and
 * y=2, these are 2.3 and 1.7.
 */
using JetBrains.Annotations;
using UnityEngine;

public sealed class RocketTank : Rocket
{
    [SerializeField]
    float heightHit = .3f;

    protected override void Cast()
    {
        Vector3 pos = m_TF.position;
        Vector3 pos2 = pos;
        pos.y += heightHit;
        m_CastData.Position1 = pos;
        pos2.y -= heightHit;
        m_CastData.Position2 = pos2;

        base.Cast();
    }
}
