// Stand-in for the Unity engine: meshes hold only their vertex colours.
namespace UnityEngine {
	public class Mesh : Object {
		public Color[] colors = new Color[0];
	}

	public class MeshFilter : Component {
		internal Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh; } internal set { sharedMesh = value; } }
	}
}
