// Stand-in for the Unity engine: PhysicMaterial (an asset, stored only).
namespace UnityEngine {
	public class PhysicMaterial : Object {
		public PhysicMaterial () { }
	}
}
