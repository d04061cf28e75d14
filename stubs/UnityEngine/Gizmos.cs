// Stand-in for the Unity engine: editor gizmos (nothing is drawn).
namespace UnityEngine {
	public static class Gizmos {
		/// <summary>
		/// Write-only here; Unity's can be read.
		/// </summary>
		public static Color color { set { } }
		public static void DrawLine (Vector3 from, Vector3 to) { }
		public static void DrawSphere (Vector3 center, float radius) { }
	}
}
