// Stand-in for the Unity engine: Time (fixed 0.02 s frames driven by EngineLoop).
namespace UnityEngine {
	public class Time {
		public static float time => (float)EngineLoop.Now;
		public static float deltaTime => EngineLoop.Step;
		public static float fixedDeltaTime => EngineLoop.Step;
		public static float timeSinceLevelLoad => (float)((EngineLoop.frame - EngineLoop.levelFrame) * (double)EngineLoop.Step);
		public static float realtimeSinceStartup => (float)EngineLoop.clock.Elapsed.TotalSeconds;
	}
}
