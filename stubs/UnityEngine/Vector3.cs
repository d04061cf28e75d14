// Stand-in for the Unity engine: Vector3.
using System;

namespace UnityEngine {
	/// <summary>
	/// Follows Unity's formulas, but sqrMagnitude, Scale and MoveTowards are internal here, though
	/// public in Unity, and there is no left vector.
	/// </summary>
	public struct Vector3 : IEquatable<Vector3> {
		public float x, y, z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public static Vector3 one => new Vector3(1f, 1f, 1f);
		public static Vector3 up => new Vector3(0f, 1f, 0f);
		public static Vector3 down => new Vector3(0f, -1f, 0f);
		public static Vector3 forward => new Vector3(0f, 0f, 1f);
		public static Vector3 back => new Vector3(0f, 0f, -1f);
		public static Vector3 right => new Vector3(1f, 0f, 0f);

		internal float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized {
			get {
				float m = magnitude;
				return m > 1e-5f ? this / m : zero;
			}
		}
		public void Normalize () { this = normalized; }

		public static float Dot (Vector3 lhs, Vector3 rhs) => lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z;
		public static Vector3 Cross (Vector3 lhs, Vector3 rhs) =>
			new Vector3(lhs.y * rhs.z - lhs.z * rhs.y, lhs.z * rhs.x - lhs.x * rhs.z, lhs.x * rhs.y - lhs.y * rhs.x);
		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
		internal static Vector3 Scale (Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static float Angle (Vector3 from, Vector3 to) {
			double d = Math.Sqrt((double)from.sqrMagnitude * to.sqrMagnitude);
			if (d < 1e-15) return 0f;
			return (float)(Math.Acos(Math.Clamp(Dot(from, to) / d, -1.0, 1.0)) * 180.0 / Math.PI);
		}
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) {
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
		internal static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta) {
			Vector3 d = target - current;
			float m = d.magnitude;
			if (m <= maxDistanceDelta || m == 0f) return target;
			return current + d / m * maxDistanceDelta;
		}
		public static Vector3 RotateTowards (Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta) {
			float cm = current.magnitude, tm = target.magnitude;
			if (cm <= 1e-5f || tm <= 1e-5f) return MoveTowards(current, target, maxMagnitudeDelta);
			Vector3 cn = current / cm, tn = target / tm;
			float dot = Dot(cn, tn);
			if (dot > 1f - 1e-6f) return MoveTowards(current, target, maxMagnitudeDelta);
			Vector3 axis;
			float angle = maxRadiansDelta;
			if (dot < -1f + 1e-6f) {
				axis = Math.Abs(cn.z) > 0.70710678f ? new Vector3(0f, -cn.z, cn.y).normalized : new Vector3(-cn.y, cn.x, 0f).normalized;
			} else {
				axis = Cross(cn, tn).normalized;
				angle = Math.Min(maxRadiansDelta, (float)Math.Acos(dot));
			}
			float delta = tm - cm;
			float mag = delta > 0f ? cm + Math.Min(delta, maxMagnitudeDelta) : cm - Math.Min(-delta, maxMagnitudeDelta);
			return Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis).Rotate(cn) * mag;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator - (Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator * (float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator / (Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static bool operator == (Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator != (Vector3 a, Vector3 b) => !(a == b);

		public bool Equals (Vector3 other) => x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z);
		public override bool Equals (object other) => other is Vector3 v && Equals(v);
		public override int GetHashCode () => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
	}
}
