/*
 * Static visibility helpers: a side test for turning, a range and view-cone test, and raycasts
 * that return the first object hit on the way to a point.
 */
namespace PrilaVan
{
	using UnityEngine;

	public class LookHelper : MonoBehaviour
	{
		public static float LeftOrRight(Transform main, Vector3 target)
		{
			Vector3 targetDir = target - main.position;
			return AngleDir (main.forward, targetDir, main.up);
		}

		/// <summary>
		/// In Unity's axes Cross(forward, right) points up, so a target on the right gives +1 and
		/// one on the left gives -1. A target straight ahead or behind gives 0, which also yields
		/// +1.
		/// </summary>
		public static float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
		{
			Vector3 perp = Vector3.Cross (fwd, targetDir);
			float dir = Vector3.Dot (perp, up);

			if (dir >= 0.0f) 
				return 1f;
			else 
				return -1F;
		}

		public static bool IsAvailablePoint(Transform from, Vector3 point, float angle, float distance)
		{
			bool result = false;

			if(from != null)
			if (Vector3.Distance (from.position, point) <= distance) 
			{
				Vector3 toOther = point - from.position;
				float dot = Vector3.Dot(from.forward, toOther.normalized);
				
				// A dot at or above 1 means dead ahead, so Acos is skipped and the point counts as
				// inside; 57.29578 converts radians to degrees.
				if (dot < 1f) 
				{
					float acos = Mathf.Acos(dot);
					float grad = acos * 57.29578F;

					result = grad <= angle;
				} else 
				{
					result = true;
				}
			}

			return result;
		}

		public static GameObject IsVisibleObject(Transform from, Vector3 point, float angle, float distance, LayerMask mask)
		{
			GameObject result = null;

			if (IsAvailablePoint (from, point, angle, distance)) 
			{
				Vector3 toOther = point - from.position;
				Ray r = new Ray (from.position, toOther);
				RaycastHit rayHit;

				// Returns whatever collider the ray meets first on the mask, which may be an
				// object blocking the point.
				if ( Physics.Raycast(r,out rayHit, distance, mask) )
				{
					return rayHit.collider.gameObject;
				}
			}

			return result;
		}

		public static GameObject IsVisibleObject(Transform from, Vector3 point, float angle, float distance, Collider col)
		{
			GameObject result = null;
			
			if (IsAvailablePoint (from, point, angle, distance)) 
			{
				Vector3 toOther = point - from.position;
				Ray r = new Ray (from.position, toOther);
				Debug.DrawRay(from.position, toOther);
				RaycastHit rayHit;
				
				if (col.Raycast(r,out rayHit, distance))
				{
					return rayHit.collider.gameObject;
				}
			}
			
			return result;
		}
	}


}
