// Stand-in for the Unity engine (UnityEngine.Physics): own code written from the game's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Scene queries: rays, sweeps and overlaps test the enabled colliders' axis-aligned world bounds, filtered by
	/// layer mask and trigger interaction; gravity is what each body's step adds (Rigidbody).
	/// </summary>
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		private const float Infinity = float.PositiveInfinity;
		private const QueryTriggerInteraction Global = QueryTriggerInteraction.UseGlobal;

		private static Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);

		public static Vector3 gravity
		{
			get { return s_Gravity; }
			set { s_Gravity = value; }
		}

		/// <summary>
		/// The value is only stored here: every query reads transforms live whatever it is, whereas
		/// Unity with it false lets queries see moved transforms only after SyncTransforms or a
		/// simulation step.
		/// </summary>
		public static bool autoSyncTransforms { get; set; }

		public static bool queriesHitTriggers
		{
			get { return PhysicsWorld.QueriesHitTriggers; }
			set { PhysicsWorld.QueriesHitTriggers = value; }
		}

		/// <summary>
		/// The value is only stored here: Collider starts its own contactOffset at a fixed 0.01 and
		/// never reads this, whereas Unity gives newly created colliders this value.
		/// </summary>
		public static float defaultContactOffset { get; set; } = 0.01f;

		/// <summary>Transforms are read live by every query, so there is nothing to sync.</summary>
		public static void SyncTransforms() { }

		public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (collider1 == null || collider2 == null) throw new NullReferenceException("IgnoreCollision needs two colliders.");
			PhysicsWorld.SetIgnored(collider1, collider2, ignore);
		}

		public static bool GetIgnoreCollision(Collider collider1, Collider collider2)
		{
			return collider1 != null && collider2 != null && PhysicsWorld.IsIgnored(collider1, collider2);
		}

		// ---- rays ----

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			RaycastHit hit;
			return PhysicsWorld.Cast(origin, direction, Vector3.zero, maxDistance, layerMask, queryTriggerInteraction, null, out hit);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return PhysicsWorld.Cast(origin, direction, Vector3.zero, maxDistance, layerMask, queryTriggerInteraction, null, out hitInfo);
		}

		public static bool Raycast(Ray ray, float maxDistance = Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return Raycast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return PhysicsWorld.CastAll(origin, direction, Vector3.zero, maxDistance, layerMask, queryTriggerInteraction, false, null).ToArray();
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return PhysicsWorld.Fill(PhysicsWorld.CastAll(origin, direction, Vector3.zero, maxDistance, layerMask, queryTriggerInteraction, false, null), results);
		}

		public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return RaycastNonAlloc(ray.origin, ray.direction, results, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			RaycastHit hit;
			return Linecast(start, end, out hit, layerMask, queryTriggerInteraction);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			Vector3 d = end - start;
			return PhysicsWorld.Cast(start, d, Vector3.zero, d.magnitude, layerMask, queryTriggerInteraction, null, out hitInfo);
		}

		// ---- sweeps (the swept shape is its world box) ----

		private static Vector3 SphereExtents(float radius) { float r = Math.Abs(radius); return new Vector3(r, r, r); }

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return PhysicsWorld.Cast(origin, direction, SphereExtents(radius), maxDistance, layerMask, queryTriggerInteraction, null, out hitInfo);
		}

		public static bool SphereCast(Ray ray, float radius, float maxDistance = Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			RaycastHit hit;
			return SphereCast(ray.origin, radius, ray.direction, out hit, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return PhysicsWorld.CastAll(origin, direction, SphereExtents(radius), maxDistance, layerMask, queryTriggerInteraction, true, null).ToArray();
		}

		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return SphereCastAll(ray.origin, radius, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance = Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return PhysicsWorld.Fill(PhysicsWorld.CastAll(origin, direction, SphereExtents(radius), maxDistance, layerMask, queryTriggerInteraction, true, null), results);
		}

		public static int SphereCastNonAlloc(Ray ray, float radius, RaycastHit[] results, float maxDistance = Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return SphereCastNonAlloc(ray.origin, radius, ray.direction, results, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction)
		{
			return BoxCast(center, halfExtents, direction, Quaternion.identity);
		}

		public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance = Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			RaycastHit hit;
			return BoxCast(center, halfExtents, direction, out hit, orientation, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo)
		{
			return BoxCast(center, halfExtents, direction, out hitInfo, Quaternion.identity);
		}

		public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance = Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return PhysicsWorld.Cast(center, direction, PhysicsWorld.OrientedExtents(halfExtents, orientation), maxDistance, layerMask, queryTriggerInteraction, null, out hitInfo);
		}

		public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction)
		{
			return BoxCastAll(center, halfExtents, direction, Quaternion.identity);
		}

		public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance = Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return PhysicsWorld.CastAll(center, direction, PhysicsWorld.OrientedExtents(halfExtents, orientation), maxDistance, layerMask, queryTriggerInteraction, true, null).ToArray();
		}

		public static int BoxCastNonAlloc(Vector3 center, Vector3 halfExtents, Vector3 direction, RaycastHit[] results)
		{
			return BoxCastNonAlloc(center, halfExtents, direction, results, Quaternion.identity);
		}

		public static int BoxCastNonAlloc(Vector3 center, Vector3 halfExtents, Vector3 direction, RaycastHit[] results, Quaternion orientation, float maxDistance = Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return PhysicsWorld.Fill(PhysicsWorld.CastAll(center, direction, PhysicsWorld.OrientedExtents(halfExtents, orientation), maxDistance, layerMask, queryTriggerInteraction, true, null), results);
		}

		/// <summary>The midpoint and world half size of a capsule's box.</summary>
		private static Vector3 CapsuleBox(Vector3 point1, Vector3 point2, float radius, out Vector3 extents)
		{
			float r = Math.Abs(radius);
			Vector3 h = (point2 - point1) * 0.5f;
			extents = new Vector3(Math.Abs(h.x) + r, Math.Abs(h.y) + r, Math.Abs(h.z) + r);
			return point1 + h;
		}

		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance = Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			RaycastHit hit;
			return CapsuleCast(point1, point2, radius, direction, out hit, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			Vector3 ext;
			var center = CapsuleBox(point1, point2, radius, out ext);
			return PhysicsWorld.Cast(center, direction, ext, maxDistance, layerMask, queryTriggerInteraction, null, out hitInfo);
		}

		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance = Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			Vector3 ext;
			var center = CapsuleBox(point1, point2, radius, out ext);
			return PhysicsWorld.CastAll(center, direction, ext, maxDistance, layerMask, queryTriggerInteraction, true, null).ToArray();
		}

		public static int CapsuleCastNonAlloc(Vector3 point1, Vector3 point2, float radius, Vector3 direction, RaycastHit[] results, float maxDistance = Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			Vector3 ext;
			var center = CapsuleBox(point1, point2, radius, out ext);
			return PhysicsWorld.Fill(PhysicsWorld.CastAll(center, direction, ext, maxDistance, layerMask, queryTriggerInteraction, true, null), results);
		}

		// ---- overlaps ----

		private static List<Collider> SphereOverlaps(Vector3 position, float radius, int layerMask, QueryTriggerInteraction q)
		{
			return PhysicsWorld.Candidates(layerMask, q).Where(c => PhysicsWorld.SphereIntersects(position, radius, c.bounds)).ToList();
		}

		private static List<Collider> BoxOverlaps(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask, QueryTriggerInteraction q)
		{
			return PhysicsWorld.Candidates(layerMask, q).Where(c => PhysicsWorld.OrientedBoxIntersects(center, halfExtents, orientation, c.bounds)).ToList();
		}

		private static List<Collider> CapsuleOverlaps(Vector3 point0, Vector3 point1, float radius, int layerMask, QueryTriggerInteraction q)
		{
			return PhysicsWorld.Candidates(layerMask, q).Where(c => PhysicsWorld.CapsuleIntersects(point0, point1, radius, c.bounds)).ToList();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return SphereOverlaps(position, radius, layerMask, queryTriggerInteraction).ToArray();
		}

		public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return PhysicsWorld.Fill(SphereOverlaps(position, radius, layerMask, queryTriggerInteraction), results);
		}

		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
		{
			return OverlapBox(center, halfExtents, Quaternion.identity);
		}

		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return BoxOverlaps(center, halfExtents, orientation, layerMask, queryTriggerInteraction).ToArray();
		}

		public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results)
		{
			return OverlapBoxNonAlloc(center, halfExtents, results, Quaternion.identity);
		}

		public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int mask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return PhysicsWorld.Fill(BoxOverlaps(center, halfExtents, orientation, mask, queryTriggerInteraction), results);
		}

		public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return CapsuleOverlaps(point0, point1, radius, layerMask, queryTriggerInteraction).ToArray();
		}

		public static int OverlapCapsuleNonAlloc(Vector3 point0, Vector3 point1, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return PhysicsWorld.Fill(CapsuleOverlaps(point0, point1, radius, layerMask, queryTriggerInteraction), results);
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return PhysicsWorld.Candidates(layerMask, queryTriggerInteraction).Any(c => PhysicsWorld.SphereIntersects(position, radius, c.bounds));
		}

		public static bool CheckBox(Vector3 center, Vector3 halfExtents)
		{
			return CheckBox(center, halfExtents, Quaternion.identity);
		}

		public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layermask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return PhysicsWorld.Candidates(layermask, queryTriggerInteraction).Any(c => PhysicsWorld.OrientedBoxIntersects(center, halfExtents, orientation, c.bounds));
		}

		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = Global)
		{
			return PhysicsWorld.Candidates(layerMask, queryTriggerInteraction).Any(c => PhysicsWorld.CapsuleIntersects(start, end, radius, c.bounds));
		}
	}
}
