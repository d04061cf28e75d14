// Stand-in for the Unity engine: Collider (world bounds of its box; enabled, isTrigger stored).
namespace UnityEngine {
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;

		internal virtual Vector3 LocalCenter => Vector3.zero;
		internal virtual Vector3 LocalSize => Vector3.zero;

		internal bool Live => enabled && gameObject.activeInHierarchy;

		public Bounds bounds {
			get {
				if (!Live) return new Bounds(transform.position, Vector3.zero);
				Vector3 c = LocalCenter, e = LocalSize * 0.5f;
				Bounds b = new Bounds(transform.TransformPoint(c + e), Vector3.zero);
				for (int i = 1; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) != 0 ? -e.x : e.x, (i & 2) != 0 ? -e.y : e.y, (i & 4) != 0 ? -e.z : e.z)));
				return b;
			}
		}

		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
	}
}
