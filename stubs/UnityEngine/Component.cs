// Stand-in for the Unity engine: Component (a part of a GameObject).
namespace UnityEngine {
	public class Component : Object {
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go.m_Transform;

		public T GetComponent<T> () => go.GetComponent<T> ();
		public T GetComponentInChildren<T> () => go.GetComponentInChildren<T> (false);
		public T GetComponentInChildren<T> (bool includeInactive) => go.GetComponentInChildren<T> (includeInactive);
		public T[] GetComponentsInChildren<T> () => go.GetComponentsInChildren<T> (false);
		public T[] GetComponentsInChildren<T> (bool includeInactive) => go.GetComponentsInChildren<T> (includeInactive);
	}
}
