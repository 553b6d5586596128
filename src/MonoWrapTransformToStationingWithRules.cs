/*
 * Stationing component whose writes pass through replaceable position and rotation rules; a null
 * rule in SetRules restores identity.
 */
using System;
using UnityEngine;

public class MonoWrapTransformToStationingWithRules :  MonoWrapStationing
{
	[SerializeField]
	TransformStationingWithRules m_Station = new TransformStationingWithRules();

   public void SetRules(Func<Vector3, Vector3> rulePos, Func<Quaternion, Quaternion> ruleRot)
    {
        m_Station.SetRules(rulePos, ruleRot);
    }

	protected override IStation Station => m_Station;
}
