// Stand-in for the Unity engine: Object (name, id, destroyed-equals-null, Instantiate, Destroy).
namespace UnityEngine {
	public class Object {
		static int lastId;
		readonly int id = ++lastId;
		internal string m_Name = "";
		internal bool destroyed;

		public string name {
			get { return this is Component c ? c.go.m_Name : m_Name; }
			set { if (this is Component c) c.go.m_Name = value; else m_Name = value; }
		}

		public int GetInstanceID () => id;

		/// <summary>
		/// Plain reference equality here, so a destroyed object is not Equal to null; Unity's
		/// Equals compares like ==.
		/// </summary>
		public override bool Equals (object other) => ReferenceEquals (this, other);
		public override int GetHashCode () => id;

		static bool IsNull (Object o) => (object)o == null || o.destroyed;

		public static implicit operator bool (Object exists) => !IsNull (exists);
		public static bool operator == (Object x, Object y) {
			bool xn = IsNull (x), yn = IsNull (y);
			return xn || yn ? xn && yn : ReferenceEquals (x, y);
		}
		public static bool operator != (Object x, Object y) => !(x == y);

		public static void Destroy (Object obj) {
			if (obj != null)
				EngineLoop.destroyQueue.Add (obj);
		}

		public static void DontDestroyOnLoad (Object target) {
			Transform t = target is GameObject g ? g.transform : ((Component)target).transform;
			while (t.parent != null)
				t = t.parent;
			t.go.keep = true;
		}

		public static T Instantiate<T> (T original) where T : Object => (T)Cloner.Instantiate (original, false, default, default);

		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object =>
			(T)Cloner.Instantiate (original, true, position, rotation);
	}
}
