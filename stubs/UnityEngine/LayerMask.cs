// Stand-in for the Unity engine: LayerMask (the project's layers).
namespace UnityEngine {
	public struct LayerMask {
		public static int NameToLayer (string layerName) {
			switch (layerName) {
			case "Default": return 0;
			case "Hitable": return 8;
			case "HandCamera": return 9;
			default: return -1;
			}
		}
	}
}
