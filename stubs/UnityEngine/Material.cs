// Stand-in for the Unity engine: a material keeps its named properties.
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Stores named colours, floats and vectors in dictionaries and has no shader; unlike Unity, it
	/// also offers a parameterless constructor.
	/// </summary>
	public class Material : Object {
		public Texture mainTexture;
		Dictionary<string, Color> colors = new Dictionary<string, Color> ();
		Dictionary<string, float> floats = new Dictionary<string, float> ();
		Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4> ();

		public Material () {
		}

		public Material (Material source) {
			name = source.name;
			mainTexture = source.mainTexture;
			colors = new Dictionary<string, Color> (source.colors);
			floats = new Dictionary<string, float> (source.floats);
			vectors = new Dictionary<string, Vector4> (source.vectors);
		}

		public Color color {
			get { return GetColor ("_Color"); }
			set { SetColor ("_Color", value); }
		}

		public void SetColor (string name, Color value) { colors[name] = value; }
		public Color GetColor (string name) { return colors.TryGetValue (name, out Color c) ? c : Color.white; }
		public void SetFloat (string name, float value) { floats[name] = value; }
		public float GetFloat (string name) { return floats.TryGetValue (name, out float f) ? f : 0f; }
		public void SetVector (string name, Vector4 value) { vectors[name] = value; }
		public Vector4 GetVector (string name) { return vectors.TryGetValue (name, out Vector4 v) ? v : default (Vector4); }
	}
}
