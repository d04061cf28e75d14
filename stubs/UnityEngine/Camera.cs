// Stand-in for the Unity engine: a camera (nothing is rendered).
namespace UnityEngine {
	public class Camera : Behaviour {
		public static Camera main {
			get {
				foreach (GameObject go in EngineLoop.Objects) {
					Camera c = go.GetComponent<Camera> ();
					if (c != null && c.isActiveAndEnabled)
						return c;
				}
				return null;
			}
		}
	}
}
