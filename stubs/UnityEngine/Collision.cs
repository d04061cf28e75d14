// Stand-in for the Unity engine: Collision (what OnCollisionEnter receives).
namespace UnityEngine {
	public class Collision {
		public Collider collider { get; set; }
		public GameObject gameObject { get; set; }
		public Vector3 relativeVelocity { get; set; }
	}
}
