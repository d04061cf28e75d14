// Stand-in for the Unity engine: TextAsset (a text resource).
namespace UnityEngine {
	public class TextAsset : Object {
		public TextAsset () { }
		public TextAsset (string text) { this.text = text; }

		public string text { get; internal set; }
	}
}
