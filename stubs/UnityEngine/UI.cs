// Stand-in for the Unity engine: UI graphics store what is set on them (nothing is drawn).
namespace UnityEngine.UI {
	public class Graphic : Behaviour {
		public Color color = Color.white;
	}

	public class Image : Graphic {
		public Sprite sprite;
		public void SetNativeSize () { }
	}

	public class Text : Graphic {
		public string text = "";
	}
}
