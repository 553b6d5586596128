/*
 * Pauses this object's particle system pauseTime seconds after each enable, if the object has one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PauseParticleSystem : MonoBehaviour {

	[SerializeField]
	private float pauseTime = 10.0f;

	private IEnumerator Pause ()
	{
		yield return new WaitForSeconds (this.pauseTime);
		var p = GetComponent<ParticleSystem> ();
		if (p != null) {
			p.Pause ();
		}
	}

	void OnEnable()
	{
		StartCoroutine (Pause ());
	}
}
