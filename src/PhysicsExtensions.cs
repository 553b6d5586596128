/*
 * Physics helpers: an overlap query that falls back to an allocating query when the caller's
 * buffer fills, and collider lookups that resolve to the attached rigidbody's object.
 */
using UnityEngine;

public static class PhysicsExtensions
{

	static public int OverlapSphereNonAllocEx(this MonoBehaviour mono, Vector3 position, float radius, ref Collider[] results, int layerMask = Physics.AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
	{
		int count = Physics.OverlapSphereNonAlloc(position, radius, results, layerMask, queryTriggerInteraction);
		// A full buffer may mean hits were cut off, so the query is repeated with allocation and
		// the caller's array is replaced; with an 8-slot buffer and 8 hits, results becomes the
		// complete array.
		if (count >= results.Length)
		{
			results = Physics.OverlapSphere(position, radius, layerMask, queryTriggerInteraction);
			count = results.Length;
		}
		return count;
	}

	static public GameObject GameObject(this Collider cld)
	{
		// Colliders on a rigidbody resolve to the rigidbody's object, others to their own object.
		Rigidbody rb = cld.attachedRigidbody;
		return rb == null ? cld.gameObject : rb.gameObject;
	}

	static public T GetComponentEx<T>(this Collider cld, bool includeRigidbody = true)
	{
		// Looks T up on the object resolved by GameObject.
		GameObject obj = GameObject(cld);
		return obj.GetComponent<T>();
	}
}
