/*
 * Sends a character back and forth along Points. Each reached target advances the index and
 * reverses at either end, so with three points the order is 0, 1, 2, 1, 0, 1.
 */
using UnityEngine;

public class UnitRunPingPong : MonoBehaviour 
{
	public CharacterInfo Char;
	public Transform[] Points;
	private int m_CurPoint;
	private bool m_Dir;

	void OnReachTarget()
	{
		if(m_Dir)
			m_CurPoint++;
		else
			m_CurPoint--;

		if(m_CurPoint < 0)
		{
			// Starting at index 0 with the direction false, the first arrival lands here and turns
			// forward to index 1.
			m_CurPoint = 1;
			m_Dir = true;
		}
		else if(m_CurPoint >= Points.Length)
		{
			m_Dir = false;
			m_CurPoint = Points.Length - 2;
		}
		
		Char.AI.SetTarget(Points[m_CurPoint]);
	}

	void Start() 
	{
		// With fewer than two points there is nothing to alternate between, so no handler is
		// attached.
		if(Points.Length < 2) return;
		Char.AI.WasReachedTarget += OnReachTarget;
		Char.AI.SetTarget(Points[m_CurPoint]);
	}
}
