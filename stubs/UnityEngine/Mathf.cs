// Stand-in for the Unity engine: Mathf.
using System;

namespace UnityEngine {
	/// <summary>
	/// Unity makes PI, Rad2Deg, Infinity, Epsilon and the float Clamp public; in this stub they are
	/// internal.
	/// </summary>
	public struct Mathf {
		internal const float PI = (float)Math.PI;
		internal const float Rad2Deg = 180f / PI;
		public const float Deg2Rad = PI / 180f;
		internal const float Infinity = float.PositiveInfinity;
		internal static readonly float Epsilon = float.Epsilon;

		public static float Abs (float f) => Math.Abs(f);
		public static int Abs (int value) => Math.Abs(value);
		public static float Min (float a, float b) => a < b ? a : b;
		public static int Min (int a, int b) => a < b ? a : b;
		public static int Max (int a, int b) => a > b ? a : b;
		internal static float Clamp (float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static int Clamp (int value, int min, int max) => value < min ? min : value > max ? max : value;
		public static float Clamp01 (float value) => value < 0f ? 0f : value > 1f ? 1f : value;
		public static float Sign (float f) => f >= 0f ? 1f : -1f;
		public static int RoundToInt (float f) => (int)Math.Round(f);
		public static int FloorToInt (float f) => (int)Math.Floor(f);
		public static float Lerp (float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float LerpUnclamped (float a, float b, float t) => a + (b - a) * t;
		internal static float Repeat (float t, float length) => Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);
		public static float DeltaAngle (float current, float target) {
			float d = Repeat(target - current, 360f);
			return d > 180f ? d - 360f : d;
		}
		public static float MoveTowards (float current, float target, float maxDelta) =>
			Math.Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;
		public static bool Approximately (float a, float b) =>
			Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8f);
	}
}
