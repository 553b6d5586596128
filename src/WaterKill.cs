/*
 * Kills any character that enters this trigger, passing the water object to the kill as its
 * source.
 */
using UnityEngine;

public class WaterKill : MonoSingleton<WaterKill> {

	void OnTriggerEnter( Collider c )
	{
        GameObject o = c.GameObject();
        IDamageReceiver target = o.GetComponentInChildren<IDamageReceiver>();
        // The receiver is searched on the entering object and its children.
        if (target != null)
            target.Kill(gameObject, true);
	}
}
