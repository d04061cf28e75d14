// Stand-in for the Unity engine: Physics (queries against collider bounds; enter messages each fixed step).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Tests rays and boxes only against each live collider's axis-aligned bounds, not its real
	/// shape. Each fixed step sends only enter messages, with no stay or exit messages, and it
	/// never pushes bodies apart. Unity tests real shapes, sends all three kinds of message and
	/// resolves contacts.
	/// </summary>
	public static class Physics {
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> LiveColliders () {
			var list = new List<Collider>();
			foreach (GameObject go in EngineLoop.Objects)
				if (go.transform.parent == null)
					foreach (Collider c in go.transform.GetComponentsInChildren<Collider>())
						if (c.Live) list.Add(c);
			return list;
		}

		// Entry distance of the ray into box b, and the face normal; false if the origin is inside or it misses.
		static bool Enter (Vector3 o, Vector3 d, Bounds b, float maxDistance, out float dist, out Vector3 normal) {
			Vector3 min = b.min, max = b.max;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++) {
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
				if (Math.Abs(di) < 1e-12f) {
					if (oi < lo || oi > hi) { dist = 0f; return false; }
					continue;
				}
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				if (t1 > t2) (t1, t2) = (t2, t1);
				if (t1 > tmin) {
					tmin = t1;
					normal = Vector3.zero;
					float n = di > 0f ? -1f : 1f;
					if (i == 0) normal.x = n; else if (i == 1) normal.y = n; else normal.z = n;
				}
				if (t2 < tmax) tmax = t2;
			}
			dist = tmin;
			return tmin >= 0f && tmin <= tmax && tmin <= maxDistance;
		}

		static RaycastHit Hit (Collider c, Vector3 point, Vector3 normal, float distance) =>
			new RaycastHit { collider = c, point = point, normal = normal, distance = distance };

		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo) {
			hitInfo = default;
			bool found = false;
			foreach (RaycastHit h in RaycastAll(origin, direction, Mathf.Infinity))
				if (!found || h.distance < hitInfo.distance) { hitInfo = h; found = true; }
			return found;
		}

		public static RaycastHit[] RaycastAll (Vector3 origin, Vector3 direction, float maxDistance) {
			var hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			if (d.sqrMagnitude == 0f) return hits.ToArray();
			foreach (Collider c in LiveColliders())
				if (Enter(origin, d, c.bounds, maxDistance, out float t, out Vector3 n))
					hits.Add(Hit(c, origin + d * t, n, t));
			return hits.ToArray();
		}

		/// <summary>
		/// The orientation argument is ignored, so the box always stays axis-aligned; Unity rotates
		/// the box by it.
		/// </summary>
		public static RaycastHit[] BoxCastAll (Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance) {
			var hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			Bounds box = new Bounds(center, halfExtents * 2f);
			foreach (Collider c in LiveColliders()) {
				Bounds b = c.bounds;
				if (box.Intersects(b)) {
					hits.Add(Hit(c, Vector3.zero, -d, 0f));
					continue;
				}
				b.extents += halfExtents;
				if (d.sqrMagnitude > 0f && Enter(center, d, b, maxDistance, out float t, out Vector3 n))
					hits.Add(Hit(c, center + d * t - Vector3.Scale(n, halfExtents), n, t));
			}
			return hits.ToArray();
		}

		internal static void FixedStep () {
			List<Collider> all = LiveColliders();
			var bounds = new Bounds[all.Count];
			var bodies = new Rigidbody[all.Count];
			for (int i = 0; i < all.Count; i++) {
				bounds[i] = all[i].bounds;
				bodies[i] = all[i].attachedRigidbody;
			}
			var now = new HashSet<(Collider, Collider)>();
			var entered = new List<(int, int)>();
			for (int i = 0; i < all.Count; i++) {
				if (bodies[i] == null) continue;
				for (int j = 0; j < all.Count; j++) {
					if (j == i || (bodies[j] != null && j < i) || bodies[j] == bodies[i]) continue;
					if (!bounds[i].Intersects(bounds[j])) continue;
					var pair = (all[i], all[j]);
					now.Add(pair);
					if (!touching.Contains(pair) && !touching.Contains((all[j], all[i]))) entered.Add((i, j));
				}
			}
			touching = now;
			foreach ((int i, int j) in entered) {
				Collider a = all[i], b = all[j];
				if (a.isTrigger || b.isTrigger) {
					Send(a, "OnTriggerEnter", b);
					Send(b, "OnTriggerEnter", a);
				} else {
					Vector3 va = bodies[i] != null ? bodies[i].velocity : Vector3.zero;
					Vector3 vb = bodies[j] != null ? bodies[j].velocity : Vector3.zero;
					Send(a, "OnCollisionEnter", Contact(b, bodies[j], vb - va));
					Send(b, "OnCollisionEnter", Contact(a, bodies[i], va - vb));
				}
			}
		}

		static Collision Contact (Collider other, Rigidbody otherBody, Vector3 relativeVelocity) => new Collision {
			collider = other,
			gameObject = otherBody != null ? otherBody.gameObject : other.gameObject,
			relativeVelocity = relativeVelocity
		};

		static void Send (Collider c, string message, object arg) {
			c.gameObject.SendEngineMessage(message, arg);
			Rigidbody rb = c.attachedRigidbody;
			if (rb != null && rb.gameObject != c.gameObject) rb.gameObject.SendEngineMessage(message, arg);
		}
	}
}
