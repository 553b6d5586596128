// Stand-in for the Unity engine: the geometry behind UnityEngine.Physics' queries (not a Unity type).
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	/// <summary>
	/// The colliders in the world and the tests run on their axis-aligned world bounds: rays and sweeps against
	/// the boxes (a sweep is its shape's box moved along the ray), overlaps of spheres and oriented boxes; a body's
	/// rest on the collider under it and the start of its overlaps with solid colliders (its collisions).
	/// </summary>
	internal static class PhysicsWorld
	{
		private static readonly HashSet<long> s_IgnoredPairs = new HashSet<long>();

		internal static bool QueriesHitTriggers = true;

		/// <summary>The enabled colliders of active objects in the world, wheels excepted (their ground is found by rays).</summary>
		internal static IEnumerable<Collider> LiveColliders()
		{
			// The colliders of all objects are gathered again only after a collider has been made.
			if (s_KnownVersion != Collider.s_Made)
			{
				s_KnownVersion = Collider.s_Made;
				s_Known = Engine.LiveGameObjects().SelectMany(go => go.m_Components).OfType<Collider>().Where(c => !(c is WheelCollider)).ToArray();
			}
			return s_Known.Where(c => c.IsLive);
		}

		private static Collider[] s_Known = new Collider[0];
		private static int s_KnownVersion = -1;

		private static bool Passes(Collider c, int layerMask, QueryTriggerInteraction q)
		{
			if (((1 << c.gameObject.layer) & layerMask) == 0) return false;
			if (c.isTrigger)
			{
				if (q == QueryTriggerInteraction.Ignore) return false;
				if (q == QueryTriggerInteraction.UseGlobal && !QueriesHitTriggers) return false;
			}
			return true;
		}

		internal static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction q)
		{
			return LiveColliders().Where(c => Passes(c, layerMask, q));
		}

		// ---- ignored pairs ----

		private static long PairKey(Collider a, Collider b)
		{
			long x = a.GetInstanceID(), y = b.GetInstanceID();
			if (x > y) { long t = x; x = y; y = t; }
			return (x << 32) ^ (y & 0xffffffffL);
		}

		internal static void SetIgnored(Collider a, Collider b, bool ignore)
		{
			if (ignore) s_IgnoredPairs.Add(PairKey(a, b));
			else s_IgnoredPairs.Remove(PairKey(a, b));
		}

		internal static bool IsIgnored(Collider a, Collider b) { return s_IgnoredPairs.Contains(PairKey(a, b)); }

		// ---- boxes ----

		/// <summary>The world axis-aligned box of a local box (center, size) under the transform.</summary>
		internal static Bounds TransformBounds(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 e = size * 0.5f;
			var b = new Bounds(t.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				var corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
				b.Encapsulate(t.TransformPoint(center + corner));
			}
			return b;
		}

		internal static bool Intersects(Bounds a, Bounds b)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x <= bmax.x && amax.x >= bmin.x
				&& amin.y <= bmax.y && amax.y >= bmin.y
				&& amin.z <= bmax.z && amax.z >= bmin.z;
		}

		/// <summary>The world axis-aligned half size of an oriented box.</summary>
		internal static Vector3 OrientedExtents(Vector3 halfExtents, Quaternion orientation)
		{
			Vector3 ax = orientation * Vector3.right, ay = orientation * Vector3.up, az = orientation * Vector3.forward;
			Vector3 h = new Vector3(Math.Abs(halfExtents.x), Math.Abs(halfExtents.y), Math.Abs(halfExtents.z));
			return new Vector3(
				Math.Abs(ax.x) * h.x + Math.Abs(ay.x) * h.y + Math.Abs(az.x) * h.z,
				Math.Abs(ax.y) * h.x + Math.Abs(ay.y) * h.y + Math.Abs(az.y) * h.z,
				Math.Abs(ax.z) * h.x + Math.Abs(ay.z) * h.y + Math.Abs(az.z) * h.z);
		}

		/// <summary>Separating-axis test of an oriented box against an axis-aligned box; boxes that only touch do not overlap.</summary>
		internal static bool OrientedBoxIntersects(Vector3 center, Vector3 halfExtents, Quaternion orientation, Bounds box)
		{
			var a = new[] { orientation * Vector3.right, orientation * Vector3.up, orientation * Vector3.forward };
			var ae = new[] { Math.Abs(halfExtents.x), Math.Abs(halfExtents.y), Math.Abs(halfExtents.z) };
			var b = new[] { Vector3.right, Vector3.up, Vector3.forward };
			Vector3 be3 = box.extents;
			var be = new[] { be3.x, be3.y, be3.z };
			Vector3 d = box.center - center;
			var axes = new List<Vector3>(15);
			axes.AddRange(a);
			axes.AddRange(b);
			foreach (var u in a)
				foreach (var v in b)
				{
					var c = Vector3.Cross(u, v);
					if (c.sqrMagnitude > 1e-8f) axes.Add(c.normalized);
				}
			foreach (var axis in axes)
			{
				float ra = 0f, rb = 0f;
				for (int i = 0; i < 3; i++)
				{
					ra += ae[i] * Math.Abs(Vector3.Dot(a[i], axis));
					rb += be[i] * Math.Abs(Vector3.Dot(b[i], axis));
				}
				if (Math.Abs(Vector3.Dot(d, axis)) >= ra + rb - 1e-5f) return false;
			}
			return true;
		}

		internal static bool SphereIntersects(Vector3 center, float radius, Bounds box)
		{
			return (box.ClosestPoint(center) - center).sqrMagnitude <= radius * radius;
		}

		/// <summary>Distance between the segment p0-p1 and the box is at most radius (sampled along the segment).</summary>
		internal static bool CapsuleIntersects(Vector3 p0, Vector3 p1, float radius, Bounds box)
		{
			float length = (p1 - p0).magnitude;
			int steps = Math.Max(1, Math.Min(256, (int)Math.Ceiling(length / Math.Max(radius * 0.25f, 0.01f))));
			for (int i = 0; i <= steps; i++)
				if (SphereIntersects(Vector3.Lerp(p0, p1, (float)i / steps), radius, box)) return true;
			return false;
		}

		/// <summary>
		/// Slab test of a ray (dir normalised) against a box. False when the origin is inside the box, as
		/// Unity's rays do not hit a collider they start in.
		/// </summary>
		internal static bool RayBox(Vector3 origin, Vector3 dir, Bounds box, float maxDistance, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Vector3 min = box.min, max = box.max;
			float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
			int nearAxis = -1;
			for (int i = 0; i < 3; i++)
			{
				float o = Axis(origin, i), d = Axis(dir, i), lo = Axis(min, i), hi = Axis(max, i);
				if (Math.Abs(d) < 1e-9f)
				{
					if (o < lo || o > hi) return false;
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > tNear) { tNear = t1; nearAxis = i; }
				if (t2 < tFar) tFar = t2;
				if (tNear > tFar || tFar < 0f) return false;
			}
			if (nearAxis < 0 || tNear < 0f || tNear > maxDistance) return false;
			distance = tNear;
			float sign = Axis(dir, nearAxis) > 0f ? -1f : 1f;
			normal = nearAxis == 0 ? new Vector3(sign, 0f, 0f) : nearAxis == 1 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign);
			return true;
		}

		private static float Axis(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

		private static Bounds Grow(Bounds b, Vector3 ext)
		{
			b.extents = b.extents + ext;
			return b;
		}

		/// <summary>
		/// Sweeps a box of half size ext (zero for a ray) from origin along dir. Hits are sorted by distance; a
		/// collider the shape starts in is reported at distance 0 with a zero point when includeStartOverlaps.
		/// </summary>
		internal static List<RaycastHit> CastAll(Vector3 origin, Vector3 direction, Vector3 ext, float maxDistance, int layerMask, QueryTriggerInteraction q, bool includeStartOverlaps, Rigidbody skipBody)
		{
			var hits = new List<RaycastHit>();
			if (direction.sqrMagnitude < 1e-12f || float.IsNaN(maxDistance) || maxDistance < 0f) return hits;
			Vector3 dir = direction.normalized;
			bool isRay = ext == Vector3.zero;
			foreach (var c in Candidates(layerMask, q))
			{
				if (skipBody != null && ReferenceEquals(c.attachedRigidbody, skipBody)) continue;
				var b = c.bounds;
				var grown = isRay ? b : Grow(b, ext);
				if (!isRay && grown.Contains(origin))
				{
					if (includeStartOverlaps) hits.Add(new RaycastHit(c, Vector3.zero, -dir, 0f));
					continue;
				}
				float distance;
				Vector3 normal;
				if (!RayBox(origin, dir, grown, maxDistance, out distance, out normal)) continue;
				Vector3 at = origin + dir * distance;
				hits.Add(new RaycastHit(c, isRay ? at : b.ClosestPoint(at), normal, distance));
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits;
		}

		/// <summary>The nearest hit of a ray or sweep; colliders the shape starts in are not hit.</summary>
		internal static bool Cast(Vector3 origin, Vector3 direction, Vector3 ext, float maxDistance, int layerMask, QueryTriggerInteraction q, Rigidbody skipBody, out RaycastHit hit)
		{
			var hits = CastAll(origin, direction, ext, maxDistance, layerMask, q, false, skipBody);
			hit = hits.Count > 0 ? hits[0] : default(RaycastHit);
			return hits.Count > 0;
		}

		// ---- dynamics: support, collisions ----

		/// <summary>A solid (not a trigger) collider with its world box and its body, as read once per fixed step.</summary>
		internal struct Solid
		{
			public Collider Collider;
			public Bounds Bounds;
			public Rigidbody Body;
		}

		private static Solid[] s_Solids = new Solid[0];
		private static Collider[] s_SolidsOf;
		private static float s_SolidsTime = float.NaN;

		/// <summary>The solid colliders of the world and their boxes, gathered at the first call of each fixed step.</summary>
		internal static Solid[] Solids()
		{
			var live = LiveColliders();
			if (!ReferenceEquals(s_SolidsOf, s_Known) || s_SolidsTime != Time.fixedTime)
			{
				s_SolidsOf = s_Known;
				s_SolidsTime = Time.fixedTime;
				s_Solids = live.Where(c => !c.isTrigger).Select(c => new Solid { Collider = c, Bounds = c.bounds, Body = c.attachedRigidbody }).ToArray();
			}
			return s_Solids;
		}

		/// <summary>The body's own live solid colliders (wheels excepted).</summary>
		internal static List<Collider> SolidsOf(Rigidbody body)
		{
			var own = new List<Collider>();
			foreach (var c in body.GetComponentsInChildren<Collider>())
				if (!(c is WheelCollider) && !c.isTrigger && c.IsLive && ReferenceEquals(c.attachedRigidbody, body)) own.Add(c);
			return own;
		}

		private static bool OverlapsFlat(Bounds a, Bounds b)
		{
			return a.min.x < b.max.x && a.max.x > b.min.x && a.min.z < b.max.z && a.max.z > b.min.z;
		}

		/// <summary>
		/// A body that fell into the collider under it (one whose top was below the body's centre before the step)
		/// is set on its top, and its fall stops.
		/// </summary>
		internal static void Rest(Rigidbody body, List<Collider> own, float centerBefore, float heightBefore)
		{
			if (own.Count == 0) return;
			var mine = own[0].bounds;
			for (int i = 1; i < own.Count; i++) mine.Encapsulate(own[i].bounds);
			float top = float.NegativeInfinity;
			foreach (var s in Solids())
			{
				if (ReferenceEquals(s.Body, body) || !s.Collider.IsLive) continue;
				float y = s.Bounds.max.y;
				if (y <= centerBefore && y > top && OverlapsFlat(mine, s.Bounds)) top = y;
			}
			if (mine.min.y >= top) return;
			var pos = body.transform.position;
			pos.y += top - mine.min.y;
			// a body that rests where it stood keeps its height exactly
			if (Math.Abs(pos.y - heightBefore) < 1e-4f) pos.y = heightBefore;
			body.transform.position = pos;
			var v = body.velocity;
			if (v.y < 0f) body.velocity = new Vector3(v.x, 0f, v.z);
		}

		/// <summary>
		/// The solid colliders that the body's own ones overlap now. A pair of two bodies is kept by the body with the
		/// lower id; a pair in which neither body moves by physics is not a collision.
		/// </summary>
		internal static List<KeyValuePair<Collider, Collider>> Contacts(Rigidbody body, List<Collider> own)
		{
			var found = new List<KeyValuePair<Collider, Collider>>();
			foreach (var mine in own)
			{
				var box = mine.bounds;
				foreach (var s in Solids())
				{
					if (ReferenceEquals(s.Body, body) || !s.Collider.IsLive) continue;
					if (s.Body != null && s.Body.GetInstanceID() < body.GetInstanceID()) continue;
					if (body.isKinematic && (s.Body == null || s.Body.isKinematic)) continue;
					if (IsIgnored(mine, s.Collider) || !Intersects(box, s.Bounds)) continue;
					found.Add(new KeyValuePair<Collider, Collider>(mine, s.Collider));
				}
			}
			return found;
		}

		/// <summary>
		/// Both sides of a pair that started to overlap get OnCollisionEnter: the other collider, the relative velocity,
		/// one contact, and the impulse that would stop their closing along the contact's normal: that speed times the
		/// mass of the one body that moves by physics, or the reduced mass m1·m2/(m1+m2) of two (nothing is applied).
		/// </summary>
		internal static void SendCollisionEnter(Collider a, Collider b)
		{
			Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
			Vector3 va = ra == null ? Vector3.zero : ra.velocity, vb = rb == null ? Vector3.zero : rb.velocity;
			Bounds ba = a.bounds, bb = b.bounds;
			Vector3 point = bb.ClosestPoint(ba.center);
			Vector3 normal = ba.center - point;
			normal = normal.sqrMagnitude > 1e-8f ? normal.normalized : Vector3.up;
			float ma = ra == null || ra.isKinematic ? 0f : ra.mass, mb = rb == null || rb.isKinematic ? 0f : rb.mass;
			Vector3 impulse = normal * (Math.Max(0f, Vector3.Dot(vb - va, normal)) * (ma > 0f && mb > 0f ? ma * mb / (ma + mb) : ma + mb));
			Collider.Send(a, "OnCollisionEnter", new Collision(b, va - vb, impulse, new ContactPoint(point, normal, a, b)));
			if (a.IsLive && b.IsLive)
				Collider.Send(b, "OnCollisionEnter", new Collision(a, vb - va, -impulse, new ContactPoint(point, -normal, b, a)));
		}

		internal static int Fill<T>(List<T> found, T[] results)
		{
			if (results == null) return 0;
			int n = Math.Min(found.Count, results.Length);
			for (int i = 0; i < n; i++) results[i] = found[i];
			return n;
		}
	}
}
