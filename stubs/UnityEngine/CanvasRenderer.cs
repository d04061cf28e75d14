// Stand-in for the Unity engine: a UI element's renderer (nothing is drawn).
namespace UnityEngine {
	public class CanvasRenderer : Component {
		public void SetAlpha (float alpha) { }
	}
}
