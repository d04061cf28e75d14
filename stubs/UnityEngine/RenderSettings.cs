// Stand-in for the Unity engine: the scene's lighting settings.
namespace UnityEngine {
	public static class RenderSettings {
		public static float ambientIntensity = 1f;
		public static float reflectionIntensity = 1f;
		public static Color ambientSkyColor;
		public static Color ambientEquatorColor;
		public static Color ambientGroundColor;
	}
}
