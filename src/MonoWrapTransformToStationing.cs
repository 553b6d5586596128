/*
 * Stationing component whose station is a serialized transform wrapper.
 */
using UnityEngine;

public class MonoWrapTransformToStationing : MonoWrapStationing
{
	[SerializeField]
	TransformWrapperToStationing m_Station = new TransformWrapperToStationing();

	protected override IStation Station => m_Station;
}
