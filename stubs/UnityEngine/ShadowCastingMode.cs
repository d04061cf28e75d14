// Stand-in for the Unity engine: shadow casting modes.
namespace UnityEngine.Rendering {
	public enum ShadowCastingMode { Off, On }
}
