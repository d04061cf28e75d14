// Stand-in for the Unity engine: Rigidbody (stores its state, forces add to its velocities, nothing moves).
namespace UnityEngine {
	public enum ForceMode { Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float drag, angularDrag = 0.05f, mass = 1f;
		public bool useGravity = true, isKinematic;

		Vector3 Change (Vector3 v, ForceMode mode) {
			switch (mode) {
			case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
			// Torque impulses are divided by mass too, where Unity scales angular changes by the
			// inertia tensor.
			case ForceMode.Impulse: return v / mass;
			default: return v;
			}
		}

		public void AddForce (Vector3 force, ForceMode mode) {
			if (!isKinematic) velocity += Change(force, mode);
		}

		public void AddTorque (Vector3 torque, ForceMode mode) {
			if (!isKinematic) angularVelocity += Change(torque, mode);
		}

		public void AddForceAtPosition (Vector3 force, Vector3 position, ForceMode mode) {
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - transform.TransformPoint(centerOfMass), force), mode);
		}
	}
}
