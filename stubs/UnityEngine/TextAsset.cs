// Stand-in for the Unity engine: TextAsset (a text resource).
namespace UnityEngine {
	public class TextAsset : Object {
		internal TextAsset () { }
		internal TextAsset (string text) { this.text = text; }

		public string text { get; internal set; }
	}
}
