// Stand-in for the Unity engine: AnimationCurve (linear between keys) and Keyframe.
using System;

namespace UnityEngine {
	[Serializable]
	public struct Keyframe {
		internal float time, value;

		public Keyframe (float time, float value) { this.time = time; this.value = value; }
	}

	[Serializable]
	public class AnimationCurve {
		internal Keyframe[] keys;

		public AnimationCurve (params Keyframe[] keys) { this.keys = keys; }

		public float Evaluate (float time) {
			if (keys == null || keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++) {
				Keyframe a = keys[i - 1], b = keys[i];
				// Linear between keys here; Unity follows each key's tangents instead.
				if (time < b.time) return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
			}
			return keys[keys.Length - 1].value;
		}
	}
}
