// Stand-in for the Unity engine: RaycastHit.
namespace UnityEngine {
	public struct RaycastHit {
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		/// <summary>
		/// Unity makes distance public; here it is internal.
		/// </summary>
		internal float distance { get; set; }
		public Transform transform {
			get {
				if (collider == null) return null;
				Rigidbody rb = collider.attachedRigidbody;
				return rb != null ? rb.transform : collider.transform;
			}
		}
	}
}
