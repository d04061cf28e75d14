// Stand-in for the Unity engine: Bounds (axis-aligned box).
using System;

namespace UnityEngine {
	public struct Bounds {
		Vector3 m_Center, m_Extents;

		internal Bounds (Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

		/// <summary>
		/// Scripts can only read center and size in this stub; Unity also lets them set center,
		/// size, min and max.
		/// </summary>
		public Vector3 center => m_Center;
		public Vector3 extents { get => m_Extents; internal set => m_Extents = value; }
		public Vector3 size => m_Extents * 2f;
		internal Vector3 min => m_Center - m_Extents;
		internal Vector3 max => m_Center + m_Extents;

		void SetMinMax (Vector3 min, Vector3 max) {
			m_Extents = (max - min) * 0.5f;
			m_Center = min + m_Extents;
		}

		internal void Encapsulate (Vector3 point) {
			Vector3 lo = min, hi = max;
			SetMinMax(new Vector3(Math.Min(lo.x, point.x), Math.Min(lo.y, point.y), Math.Min(lo.z, point.z)),
				new Vector3(Math.Max(hi.x, point.x), Math.Max(hi.y, point.y), Math.Max(hi.z, point.z)));
		}

		internal bool Intersects (Bounds bounds) {
			Vector3 lo = min, hi = max, blo = bounds.min, bhi = bounds.max;
			return lo.x <= bhi.x && hi.x >= blo.x && lo.y <= bhi.y && hi.y >= blo.y && lo.z <= bhi.z && hi.z >= blo.z;
		}
	}
}
