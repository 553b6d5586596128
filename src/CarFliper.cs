/*
 * Raises OnFall when the watched rigidbody has stayed almost still while tilted more than 60
 * degrees from upright for actionDelay seconds in a row. Flip turns it upright with its heading
 * kept, and Kill deals a large damage value to this object's damage receiver.
 */
using UnityEngine;
using UnityEngine.Events;

public class CarFliper : MonoBehaviour 
{
	[SerializeField]
	Rigidbody thisRB;
	Transform targRB;
	[SerializeField]
	float actionDelay = 5f;
	[SerializeField]
	bool GetInChildrenIfNull = true;
	public UnityEvent OnFall;
	float timer;

	public Rigidbody Target 
	{
		// A non-null body enables the component and caches its transform; null disables it.
		set
		{
			thisRB = value;

			if (thisRB != null) 
			{
				enabled = true;
				targRB = thisRB.transform;
			} 
			else
			{
				enabled = false;
				targRB = null;
			}
		}
		get
		{
			return thisRB;
		}
	}

	void OnEnable()
	{
		timer = actionDelay;

		if (GetInChildrenIfNull && thisRB == null) {
			// With nothing found, the Target setter disables the component again.
			Target = GetComponentInChildren<Rigidbody> ();		
		}
	}

	// Update is called once per frame
	void Update () 
	{
		if (thisRB == null) 
		{
			enabled = false;
			return;
		}

		// Speed below about 0.32 and an up-axis dot below 0.5, which means more than 60 degrees of
		// tilt.
		if (thisRB.velocity.sqrMagnitude < 0.1f && Vector3.Dot (targRB.up, Vector3.up) < 0.5f) {
			timer -= Time.deltaTime;
			if (timer <= 0f) {
				timer = actionDelay;
				if (OnFall != null)
					OnFall.Invoke ();
			}

		} else {
			// Any movement or return to upright restarts the full countdown.
			if(timer < actionDelay) timer = actionDelay;
		}
	}

	#region Methods
	public void Flip()
	{
		// If the nose is not near vertical, its horizontal direction is kept as the heading; if it
		// points almost straight up or down, the reversed up axis gives the heading instead.
		if (Vector3.Dot (targRB.forward, Vector3.up) < 0.9f && Vector3.Dot (targRB.forward, Vector3.up) > -0.9f) {
			targRB.rotation = Quaternion.LookRotation (new Vector3 (targRB.forward.x, 0f, targRB.forward.z), Vector3.up);
		} else {
			targRB.rotation = Quaternion.LookRotation (new Vector3 (-targRB.up.x, 0f, -targRB.up.z), Vector3.up);
		}
	}

	public void Kill()
	{
		var idam = GetComponent<IDamageReceiver> ();
		if (idam != null)
			idam.SetDamage (9999999f);
	}
	#endregion
}
