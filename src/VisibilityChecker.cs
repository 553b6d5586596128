/*
 * Static line-of-sight tests from a transform toward a point. IsAvailablePoint requires the point
 * to be within dist, the ray to it to hit nothing outside the named layer, and the angle from
 * from.forward to be at most angle degrees. IsVisibleObject and IsVisibleCar add a ray cast with
 * no layer filter and succeed only if the first hit has the given tag and a living ILife in its
 * children.
 */
using UnityEngine;

public class VisibilityChecker : MonoBehaviour {

    public static bool IsVisibleObject(Transform from, Vector3 point, GameObject target, float angle, float dist, int mask, string tag, string layer)
    {
        bool result = false;
        if (IsAvailablePoint(from, point, angle, dist,  layer))
        {
            Vector3 distanceHitPoint = point - from.position;
            Ray ray = new Ray(from.position, distanceHitPoint);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, dist))
            {
                if (hit.collider.gameObject.CompareTag(tag) && hit.collider.GetComponentInChildren<ILife>().Lived)
                    result = true;
            }
        }
        return result;
    }
    public static bool IsVisibleCar(Transform from, Vector3 point, GameObject target, float angle, float dist, int mask, string tag, string layer)
    {
        bool result = false;
        if (IsAvailablePoint(from, point, angle, dist,  layer))
        {
            Vector3 distanceHitPoint = point - from.position;
            Ray ray = new Ray(from.position, distanceHitPoint);
            RaycastHit hit;

            
            if (Physics.Raycast(ray, out hit, dist))
            {
                if (hit.collider.gameObject.CompareTag(tag) && hit.collider.GetComponentInChildren<ILife>().Lived)
                    result = true;
			}
            
        }
        return result;
    }
    public static bool IsAvailablePoint(Transform from, Vector3 point, float angle, float dist, string layerName)
    {
        bool result = false;
        
        if (from != null)
        {
            if ((from.position - point).sqrMagnitude <= dist * dist)
            {
                Vector3 distanceHitPoint = point - from.position;
                Ray ray = new Ray(from.position, distanceHitPoint);
                RaycastHit hit;
				
				
				// The mask drops only the named layer, so any hit on another layer within dist
				// makes the point unavailable.
				if (!Physics.Raycast(ray, out hit, dist, ~(1 << LayerMask.NameToLayer(layerName))))
				{
					float cosTarget = Vector3.Dot(from.forward, distanceHitPoint.normalized);

					// Acos is skipped at 1 or above, which covers a target dead ahead and dot
					// products rounded just past 1. Otherwise, for example, a cosine of 0.5 gives
					// 60°, which passes when angle is 60 or more.
					if (cosTarget < 1f)
					{
						float rad = Mathf.Acos(cosTarget);
						float deg = rad * (180.0f / Mathf.PI);

						result = deg <= angle;
					}
					else
					{
						result = true;
					}
				}
			}
        }
        
        return result;
    }
    
}
