// Stand-in for the Unity engine: Collision (what OnCollisionEnter receives).
namespace UnityEngine {
	public class Collision {
		public Collider collider { get; internal set; }
		public GameObject gameObject { get; internal set; }
		public Vector3 relativeVelocity { get; internal set; }
	}
}
