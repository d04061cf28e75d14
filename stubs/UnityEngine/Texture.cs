// Stand-in for the Unity engine: image assets (blank placeholders).
namespace UnityEngine {
	public class Texture : Object {
	}

	public class Texture2D : Texture {
	}

	public class Sprite : Object {
	}
}
