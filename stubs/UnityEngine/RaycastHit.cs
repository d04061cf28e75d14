// Stand-in for the Unity engine: RaycastHit.
namespace UnityEngine {
	public struct RaycastHit {
		Transform m_Transform;

		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Transform transform {
			get {
				if (m_Transform != null || collider == null) return m_Transform;
				Rigidbody rb = collider.attachedRigidbody;
				return rb != null ? rb.transform : collider.transform;
			}
			set { m_Transform = value; }
		}
	}
}
