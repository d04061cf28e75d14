// Stand-in for the Unity engine: a light stores its settings (nothing is lit).
namespace UnityEngine {
	public class Light : Behaviour {
		public Color color = Color.white;
	}
}
