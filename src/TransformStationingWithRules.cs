/*
 * Rule-applying station that targets a serialized transform wrapper.
 */
using System;
using UnityEngine;

[Serializable]
public class TransformStationingWithRules : StationingWithRules
{
	[SerializeField]
	TransformWrapperToStationing m_Get = new TransformWrapperToStationing();

	protected override IStation TargetForRule => m_Get;
}
