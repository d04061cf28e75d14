// Stand-in for the Unity engine: Random (Unity's ranges over a System.Random).
namespace UnityEngine {
	public static class Random {
		static System.Random rng = new System.Random();

		public static void InitState (int seed) { rng = new System.Random(seed); }

		public static float value => (float)(rng.Next(16777217) / 16777216.0);

		public static float Range (float min, float max) => min + (max - min) * value;
		public static int Range (int min, int max) => max <= min ? min : rng.Next(min, max);
	}
}
