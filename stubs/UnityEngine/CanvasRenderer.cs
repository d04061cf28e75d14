// Stand-in for the Unity engine: a UI element's renderer keeps its alpha.
namespace UnityEngine {
	public class CanvasRenderer : Component {
		float alpha = 1f;
		public void SetAlpha (float alpha) { this.alpha = alpha; }
		public float GetAlpha () { return alpha; }
	}
}
