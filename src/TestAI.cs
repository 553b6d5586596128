/*
 * The context-menu action sends the serialized transform to the AI as its target.
 */
using UnityEngine;

public class TestAI : MonoBehaviour 
{
	[SerializeField]
	private ImprovedAICharacterControl AI;
	[SerializeField]
	private Transform tf;

	[ContextMenu("FFF")]
	void FFF()
	{
		AI.SetTarget(tf);
	}
}
