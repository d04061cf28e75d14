// Stand-in for the Unity engine: SceneManager (scenes are not written: records the scene asked for and clears the scene).
using System.Globalization;

namespace UnityEngine.SceneManagement {
	public class SceneManager {
		public static void LoadScene (string sceneName) => EngineLoop.AskScene (sceneName);
		public static void LoadScene (int sceneBuildIndex) => EngineLoop.AskScene (sceneBuildIndex.ToString (CultureInfo.InvariantCulture));
	}
}
