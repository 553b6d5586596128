/*
 * A trigger that kills each non-trigger collider on layer 12 that has a damage receiver and no
 * MissionAI, then deactivates that receiver's object.
 */
using PrilaVan;
using UnityEngine;

public class KillThemAll : MonoBehaviour
{
	void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.layer == 12) {
			var idam = other.GetComponent<IDamageReceiver> ();
			if (idam != null && !other.isTrigger) {
                var mAI = other.GetComponent<MissionAI>();
                if (mAI == null)
                {
                    idam.Kill(gameObject, true);
                    (idam as MonoBehaviour).gameObject.SetActive(false);
                }
            }
        }
    }
}
